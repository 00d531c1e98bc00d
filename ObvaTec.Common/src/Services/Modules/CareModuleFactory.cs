/*
 * Turns a CareModuleType into a ready CareModule with its type, a localized title, an icon name
 * and a DisplayOrder, and turns a custom measurement into a CareModule of type CustomMeasurement.
 * Titles come from resource keys passed through the Local extension, while icon names are plain
 * strings. ModulesService calls both methods and then sorts the results by DisplayOrder, so the
 * numbers set here decide the order in which the modules appear. Create leaves Id, Description and
 * Enabled at their defaults; only CreateCustomCOPD fills Id.
 */
using System;
using ObvaTec.Common.Model;


namespace ObvaTec.Common.Services.Modules
{
	public class CareModuleFactory : ICareModuleFactory
	{
		/// <summary>
		/// Returns a new instance on every call, even for the same type twice, so callers never
		/// share a module object; each case copies the requested type back onto the module, and the
		/// default branch sets Unknown instead.
		/// </summary>
		public CareModule Create (CareModuleType careModuleType)
		{
            var module = new CareModule();
			
			switch (careModuleType) {
				
			case CareModuleType.MobileWebHome:
				module.Type = CareModuleType.MobileWebHome;
				module.Title = "Webportal".Local();
				module.Icon = "home";
				// DisplayOrder values are the sort keys: most modules count up from 1 roughly in
				// switch order, while VideoCallCenter (49), Settings (50) and Help (51) are placed
				// at the end.
				module.DisplayOrder = 1;
				break;

			case CareModuleType.MyActivities:
				module.Type = CareModuleType.MyActivities;
				module.Title = "MyActivities".Local();
				module.Icon = "myactivities";
				module.DisplayOrder = 2;
				break;

			case CareModuleType.Calendar:
				module.Type = CareModuleType.Calendar;
				module.Title = "Calendar".Local();
				module.Icon = "calendar";
				module.DisplayOrder = 3;
				break;

			case CareModuleType.Message:
				module.Type = CareModuleType.Message;
				module.Title = "Messages".Local();
				module.Icon = "message_unread_icon";
				module.DisplayOrder = 4;
				break;
                
			case CareModuleType.Audio:
				module.Type = CareModuleType.Audio;
				module.Title = "Audio".Local ();
				module.Icon = "acute";
				module.DisplayOrder = 5;
				break;

			case CareModuleType.DecisionTree:
				module.Type = CareModuleType.DecisionTree;
				module.Title = "decision_tree".Local ();
				module.Icon = "tree_index";
				module.DisplayOrder = 6;
				break;

			case CareModuleType.Citizens:
				module.Type = CareModuleType.Citizens;
				module.Title = "Citizens".Local ();
				module.Icon = "citizens";
				module.DisplayOrder = 7;
				break;
							
			case CareModuleType.Measurement:
				module.Type = CareModuleType.Measurement;
				module.Title = "Measurement".Local ();
				module.Icon = "measurement";
				module.DisplayOrder = 9;
				break;
				
			case CareModuleType.CustomMeasurement:
				module.Type = CareModuleType.CustomMeasurement;
				module.Title = "CustomMeasurement".Local ();
				module.Icon = "measurement";
				module.DisplayOrder = 10;
				break;

			case CareModuleType.PregnantMeasure:
				module.Type = CareModuleType.PregnantMeasure;
				module.Title = "PregnantMeasurement".Local ();
				module.Icon = "pregnant";
				// CustomMeasurement and PregnantMeasure both use 10; the OrderBy in ModulesService
				// is stable, so tied modules keep the order in which they were added.
				module.DisplayOrder = 10;
				break;
				
			case CareModuleType.BloodPressure:
				module.Type = CareModuleType.BloodPressure;
				module.Title = "BloodPressure".Local ();
				module.Icon = "blood_pressure";
				module.DisplayOrder = 11;
				break;

			case CareModuleType.Weight:
				module.Type = CareModuleType.Weight;
				module.Title = "Weight".Local ();
				module.Icon = "scale_icon";
				module.DisplayOrder = 12;
				break;

			case CareModuleType.BloodSugar:
				module.Type = CareModuleType.BloodSugar;
				module.Title = "BloodSugar".Local ();
				module.Icon = "bloodsugar";
				module.DisplayOrder = 13;
				break;

			case CareModuleType.HeartOxygen:
				module.Type = CareModuleType.HeartOxygen;
				module.Title = "heartRate".Local ();
				module.Icon = "heartrate";
				module.DisplayOrder = 14;
				break;

			case CareModuleType.Spirometer:
				module.Type = CareModuleType.Spirometer;
				module.Title = "dv_spiro".Local ();
				module.Icon = "spirometer";
				module.DisplayOrder = 15;
				break;

			case CareModuleType.Settings:
				module.Type = CareModuleType.Settings;
				module.Title = "Settings".Local ();
				module.Icon = "settings";
				module.DisplayOrder = 50;
				break;			
				
			case CareModuleType.NutriEvalutation:
				module.Type = CareModuleType.NutriEvalutation;
				module.Title = "NutriEvalutation".Local ();
				module.Icon = "forkknife";
				module.DisplayOrder = 16;
				break;

			case CareModuleType.DepressionScale:
				module.Type = CareModuleType.DepressionScale;
				module.Title = "DepressionScale".Local ();
				module.Icon = "depression";
				module.DisplayOrder = 17;
				break;

			case CareModuleType.BMI:
				module.Type = CareModuleType.BMI;
				// BMI is the one title assigned directly rather than looked up through Local, so
				// it stays "BMI" whatever the resource files hold.
				module.Title = "BMI";
				module.Icon = "bmiscale";
				module.DisplayOrder = 18;
				break;

			case CareModuleType.StoleGangTest:
				module.Type = CareModuleType.StoleGangTest;
				module.Title = "StoleGangTest".Local () ;
				module.Icon = "chairtest";
				module.DisplayOrder = 19;
				break;

			case CareModuleType.PainScale:
				module.Type = CareModuleType.PainScale;
				module.Title = "PainScale".Local ();
				module.Icon = "pain";
				module.DisplayOrder = 20;
				break;						
				
			case CareModuleType.Takeprofilephoto:
				module.Type = CareModuleType.Takeprofilephoto;
				module.Title = "Takeprofilephoto".Local ();
				module.Icon = "camera";
				module.DisplayOrder = 21;
				break;
			
			case CareModuleType.MainParameter:
				module.Type = CareModuleType.MainParameter;
				module.Title = "MainParameter".Local ();
				module.Icon = "tobs";
				module.DisplayOrder = 22;
				break;

			case CareModuleType.ChangeSchema:
				module.Type = CareModuleType.ChangeSchema;
				module.Title =  "ChangeSchema".Local ();
				module.Icon = "changeschema";
				module.DisplayOrder = 23;
				break;

			case CareModuleType.HoldWheel:
				module.Type = CareModuleType.HoldWheel;
				module.Title = "HoldWheel".Local ();
				module.Icon = "wheel";
				module.DisplayOrder = 24;
				break;

			case CareModuleType.EarlySigns:
				module.Type = CareModuleType.EarlySigns;
				module.Title = "EarlySigns".Local ();
				module.Icon = "earlysigns";
				module.DisplayOrder = 25;
				break;

		    case CareModuleType.FallRegistration:
                module.Type = CareModuleType.FallRegistration;
		        module.Title = "FallRegistration".Local ();
                module.Icon = "ifall"; 
                module.DisplayOrder = 26;   
				break;
		        case CareModuleType.VideoUsers:
				    module.Type = CareModuleType.VideoUsers;
		            module.Title = "VideoMeetingList".Local ();
		            module.Icon = "citizens";
				    module.DisplayOrder = 27;
				    break;

            case CareModuleType.VideoCallCenter:
				module.Type = CareModuleType.VideoCallCenter;
		        module.Title = "VideoCallCenter".Local ();
                module.Icon = "call";
				module.DisplayOrder = 49;
				break;

			case CareModuleType.Help:
				module.Type = CareModuleType.Help;
				module.Title = "Help".Local ();
				module.Icon = "help";
				module.DisplayOrder = 51;
				break;

			case CareModuleType.Results:
				module.Type = CareModuleType.Results;
		        module.Title = "Results".Local ();
				module.Icon = "results";
				// Results takes DisplayOrder 3, the same as Calendar, so when both are present
				// their relative order follows insertion order.
				module.DisplayOrder = 3;
				break;			

			default:
				// Any type without a case, Unknown itself included, yields a module of type
				// Unknown with no title or icon and DisplayOrder 0; PatientCareModules removes
				// these after mapping unrecognised names.
				module.Type = CareModuleType.Unknown;
				break;
			}

			return module;
		}

        

       

        /// <summary>
        /// Creates a CareModule of type CustomMeasurement from a custom measurement.
        /// </summary>
        /// <returns>The custom measurement care module.</returns>
        public CareModule CreateCustomCOPD(CustomMeasurment customCOPD)
        {
            // Id, name and icon are taken from the custom measurement, and every custom module
            // gets DisplayOrder 24, the same value as HoldWheel; a null argument throws
            // NullReferenceException when its properties are read.
            return new CareModule 
            {
                Type = CareModuleType.CustomMeasurement,
                Id = customCOPD.Id,
                DisplayOrder = 24,
                Title = customCOPD.Name,
                Icon = customCOPD.Icon
            };
        }
	}
}
