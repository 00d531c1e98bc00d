/*
 * Builds the list of care modules shown to a patient. PatientCareModules starts with Settings,
 * Help and Takeprofilephoto and adds one module per name in IAppSettings.ModulesAvailable, mapped
 * by ConvertToCareModuleType. It then appends one module per custom measurement deserialized from
 * IAppSettings.CustomMeasurements, drops Unknown entries and sorts by DisplayOrder. The mapping
 * step also writes IAppSettings.VideoCallEnable, so the service both reads and changes shared app
 * settings. The factory supplies every CareModule instance.
 */
using System;
using System.Collections.Generic;
using Cirrious.CrossCore;
using System.Linq;
using System.Globalization;
using ObvaTec.Common.Model;
using ObvaTec.Common.Services.CustomMeasurements;

namespace ObvaTec.Common.Services.Modules
{
	public class ModulesService : IModulesService
	{
	    private readonly IAppSettings _appSettings;
		readonly ICareModuleFactory _careModuleFactory;
		readonly ICustomMeasurementService _customMeasurementService;

		public ModulesService (IAppSettings appSettings, ICareModuleFactory careModuleFactory)
		{
		    _appSettings = appSettings;
			_careModuleFactory = careModuleFactory;
			// Resolved from the MvvmCross container at construction, so ICustomMeasurementService
			// must be registered before this service is built; the other two dependencies are
			// injected.
			_customMeasurementService = Mvx.GetSingleton<ICustomMeasurementService> ();
		}
	  
	    public IEnumerable<CareModule> PatientCareModules ()
	    {
			List<CareModule> patientModules = new List<CareModule> ();

	        // A null list here makes the foreach below throw NullReferenceException.
	        IList<string> availableModules = _appSettings.ModulesAvailable;

			// These three are added every time, whatever ModulesAvailable holds.
			patientModules.Add (_careModuleFactory.Create (CareModuleType.Settings));	
			patientModules.Add (_careModuleFactory.Create (CareModuleType.Help));	
			patientModules.Add (_careModuleFactory.Create (CareModuleType.Takeprofilephoto));	

			// Cleared before the loop because ConvertToCareModuleType sets it back to true for a
			// "videousers" or "websockets" entry; after the loop it is true only if one of those
			// names was listed.
			_appSettings.VideoCallEnable = false;
	            foreach (string module in availableModules) 
				{	
					// Unrecognised names map to Unknown and are removed at the end rather than
					// skipped here.
					patientModules.Add(_careModuleFactory.Create(ConvertToCareModuleType(module)));					
	            }
			patientModules.AddRange(RetrieveCustomMeasurements(GetWizardModules()));
							
			// Distinct compares by reference because CareModule defines no equality, and every
			// Create call returns a new object, so it does not merge two modules of the same type,
			// for example a "help" entry in ModulesAvailable next to the always-added Help.
			// Example: names ["Calendar", "bmi", "x"] give Calendar 3, BMI 18, Takeprofilephoto
			// 21, custom modules at 24, Settings 50 and Help 51, with x dropped as Unknown.
			return patientModules.Distinct().Where(x => x.Type != CareModuleType.Unknown).OrderBy(o => o.DisplayOrder).ToList();
	    }			   

			/// <summary>
			/// Builds a fixed catalogue of modules for the app language: "da" and "en"
			/// (case-insensitive) get their own lists, the Danish one also holding
			/// CustomMeasurement and PregnantMeasure, and any other language gets an empty list. A
			/// null Language throws NullReferenceException on Equals.
			/// </summary>
			private IEnumerable<CareModule> AllModules ()
			{
				List<CareModule> modules = new List<CareModule>();

				if (_appSettings.Language.Equals ("da", StringComparison.CurrentCultureIgnoreCase)) 
				{
					modules = new List<CareModule> () { 
						_careModuleFactory.Create (CareModuleType.MobileWebHome), 
						_careModuleFactory.Create (CareModuleType.MyActivities), 
						_careModuleFactory.Create (CareModuleType.Audio), 
						_careModuleFactory.Create (CareModuleType.Calendar), 
						_careModuleFactory.Create (CareModuleType.Message),
						_careModuleFactory.Create (CareModuleType.Citizens),     
						_careModuleFactory.Create (CareModuleType.Measurement),   
						_careModuleFactory.Create (CareModuleType.CustomMeasurement),
						_careModuleFactory.Create (CareModuleType.PregnantMeasure),
						_careModuleFactory.Create (CareModuleType.Settings),
						_careModuleFactory.Create (CareModuleType.BloodPressure),
						_careModuleFactory.Create (CareModuleType.Weight),
						_careModuleFactory.Create (CareModuleType.BloodSugar),
						_careModuleFactory.Create (CareModuleType.HeartOxygen),
						_careModuleFactory.Create (CareModuleType.Spirometer),
						_careModuleFactory.Create (CareModuleType.DecisionTree),
						_careModuleFactory.Create (CareModuleType.NutriEvalutation),
						_careModuleFactory.Create (CareModuleType.DepressionScale),
						_careModuleFactory.Create (CareModuleType.StoleGangTest),
						_careModuleFactory.Create (CareModuleType.BMI),
						_careModuleFactory.Create (CareModuleType.PainScale),
						_careModuleFactory.Create (CareModuleType.MainParameter),
						_careModuleFactory.Create(CareModuleType.ChangeSchema), 
						_careModuleFactory.Create(CareModuleType.HoldWheel), 
						_careModuleFactory.Create(CareModuleType.Help),
						_careModuleFactory.Create(CareModuleType.EarlySigns),
						_careModuleFactory.Create(CareModuleType.VideoUsers),
						_careModuleFactory.Create(CareModuleType.FallRegistration),                            
						_careModuleFactory.Create(CareModuleType.VideoCallCenter),
						_careModuleFactory.Create(CareModuleType.Results)
					};
				} 
				else if (_appSettings.Language.Equals ("en", StringComparison.CurrentCultureIgnoreCase)) 
				{
					modules = new List<CareModule> () { 
						_careModuleFactory.Create (CareModuleType.MobileWebHome), 
						_careModuleFactory.Create (CareModuleType.MyActivities), 
						_careModuleFactory.Create (CareModuleType.Audio), 
						_careModuleFactory.Create (CareModuleType.Calendar), 
						_careModuleFactory.Create (CareModuleType.Message),
						_careModuleFactory.Create (CareModuleType.Citizens),     
						_careModuleFactory.Create (CareModuleType.Measurement),  
						_careModuleFactory.Create (CareModuleType.Settings),
						_careModuleFactory.Create (CareModuleType.BloodPressure),
						_careModuleFactory.Create (CareModuleType.Weight),
						_careModuleFactory.Create (CareModuleType.BloodSugar),
						_careModuleFactory.Create (CareModuleType.HeartOxygen),
						_careModuleFactory.Create (CareModuleType.Spirometer),
						_careModuleFactory.Create (CareModuleType.DecisionTree),
						_careModuleFactory.Create (CareModuleType.NutriEvalutation),
						_careModuleFactory.Create (CareModuleType.DepressionScale),
						_careModuleFactory.Create (CareModuleType.StoleGangTest),
						_careModuleFactory.Create (CareModuleType.BMI),
						_careModuleFactory.Create (CareModuleType.PainScale),
						_careModuleFactory.Create (CareModuleType.MainParameter),
						_careModuleFactory.Create(CareModuleType.ChangeSchema), 
						_careModuleFactory.Create(CareModuleType.HoldWheel), 
						_careModuleFactory.Create(CareModuleType.Help),
						_careModuleFactory.Create(CareModuleType.EarlySigns),
						_careModuleFactory.Create(CareModuleType.FallRegistration),                            
						_careModuleFactory.Create(CareModuleType.VideoUsers),		
						_careModuleFactory.Create(CareModuleType.VideoCallCenter),
						_careModuleFactory.Create(CareModuleType.Results)
					};
				}
		
				// Sorted by DisplayOrder, so the order of the initializers above only matters
				// among equal values.
				return modules.OrderBy(o => o.DisplayOrder).ToList();
			}

			/// <summary>
			/// Matches a configured module name against fixed keys after ToLower, so "Calendar" and
			/// "CALENDAR" both give Calendar; a name with no case gives Unknown, and a null name
			/// throws NullReferenceException.
			/// </summary>
			private CareModuleType ConvertToCareModuleType(string moduleName)
			{

				switch (moduleName.ToLower()) 
				{
					// Several keys differ from the enum member they return: "anxiety" gives Audio,
					// "tobs" gives MainParameter and "earlydetection" gives Citizens.
					case "home":							
						return CareModuleType.MobileWebHome;
					case "myactivites":							
						return CareModuleType.MyActivities;
					case "results":
						return CareModuleType.Results;
					case "copd_measurement":
						return CareModuleType.Measurement;
					case "pregnant_wizard":
						return CareModuleType.PregnantMeasure;
					case "anxiety":
						return CareModuleType.Audio;
					case "calendar":
						return CareModuleType.Calendar;
					case "message":
						return CareModuleType.Message;
					case "blood_pressure":
						return CareModuleType.BloodPressure;
					case "precision_scale":
						return CareModuleType.Weight;
					case "myglucohealth":
						return CareModuleType.BloodSugar;
					case "oxygen_saturation":
						return CareModuleType.HeartOxygen;
					case "spirometer":
						return CareModuleType.Spirometer;
					case "decision_tree":
						return CareModuleType.DecisionTree;
					case "nutrievalutation":
						return CareModuleType.NutriEvalutation;
					case "depressionscale":
						return CareModuleType.DepressionScale;
					case "bmi":
						return CareModuleType.BMI;
					case "stolegangtest":
						return CareModuleType.StoleGangTest;
					case "painscale":
						return CareModuleType.PainScale;					
					case "tobs":
						return CareModuleType.MainParameter;
					case "changeschema":
						return CareModuleType.ChangeSchema;
					case "holdwheel":
						return CareModuleType.HoldWheel;
					case "help":
						return CareModuleType.Help;
					case "earlydetection":
						return CareModuleType.Citizens;
					case "earlysigns":
						return CareModuleType.EarlySigns;					
					case "videousers":
						// Side effect: listing this module turns video calling on in the app
						// settings; "websockets" below does the same.
						_appSettings.VideoCallEnable = true;
						return CareModuleType.VideoUsers;
					case "fall_registration":
						return CareModuleType.FallRegistration;
					case "websockets":
						_appSettings.VideoCallEnable = true;
						return CareModuleType.VideoCallCenter;
					default:
						return CareModuleType.Unknown;
				}
			}

			List<CustomMeasurment> GetWizardModules()
			{               
				// Deserialization errors are not thrown here; the callback wraps the error message
				// in an Exception and reports it through the IInsightsService resolved at that
				// moment.
				var allCustomMeasurements = _customMeasurementService.DeserializeCustomMeasurements (_appSettings.CustomMeasurements,(error) =>{
					Mvx.GetSingleton<Analytics.IInsightsService>().ReportError(new Exception(error));
				});

				return allCustomMeasurements;
			}
			
			/// <summary>
			/// Maps each custom measurement to one module via CreateCustomCOPD, keeping the input
			/// order; an empty list gives an empty result.
			/// </summary>
			public IEnumerable<CareModule> RetrieveCustomMeasurements(List<CustomMeasurment> customMeasurements)
			{ 
				var patientModules = new List<CareModule> ();

				var modules = _appSettings.ModulesAvailable;

				foreach (var customCOPD in customMeasurements)
				{					
					var c = _careModuleFactory.CreateCustomCOPD (customCOPD);
					patientModules.Add(c);
				}

				return patientModules;
			}


	}
}
