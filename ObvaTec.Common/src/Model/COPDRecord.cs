/*
 * Holds one lung-disease check from the wizard. The constructor's defaults are the Reason and
 * State that COPDUploadService sends unless they are changed.
 */
using System;
using Newtonsoft.Json;
using ObvaTec.Common.Services.Repository;

namespace ObvaTec.Common.Model
{
	public class COPDRecord : WizardRecord, ISyncModel, ICSVTable
    {
		public COPDRecord()
		{
			Name = "FensabexCare Android App";
			Reason = "Measurement Wizard Measurement";
			// New records start at state "green" until it is set otherwise.
			State = "green";
		}

		public int Pulse { get; set; }
        public float OxygenSaturation { get; set; }
        public float LungFunction { get; set; }
        public float? Temperature { get; set; }
		public float Weight { get; set; }

		/// <summary>
		/// Null means unanswered, and the upload then leaves that answer out.
		/// </summary>
		public bool? DifficultyBreathing { get; set; }
		public bool? IncreasedCough { get; set; }
		public bool? ColoredSputum { get; set; }

		public DateTime? SyncDate { get; set; }

		/// <summary>
		/// Local key only, kept out of JSON.
		/// </summary>
		[JsonIgnore]
		public int Id { get; set; }

		public string TypeName { get { return "COPDRecord"; } }
	}
}
