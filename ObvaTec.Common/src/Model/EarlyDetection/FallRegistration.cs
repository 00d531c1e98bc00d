/*
 * Holds one fall registration form: the answers to multi-select questions, single-choice risk
 * questions, a triage colour, a free-text comment and a triage message. Each multi-select question
 * is stored as one bool per answer. A string-array property turns those flags into a list of
 * snake_case codes for JSON and back again. The AutoForm attribute ties each array to its answer
 * keys, and AutoFormMultiAnswer ties each flag to its parent question. The flags are JsonIgnore,
 * so serialized output carries only the arrays, and reading JSON writes through the array setters
 * into the flags.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using ObvaTec.Common.Utils.AutoForm;
using Newtonsoft.Json;
using ObvaTec.Common.Utils.Validation;
using ObvaTec.Common.Services.Repository;


namespace ObvaTec.Common.Model.EarlyDetection
{
	/// <summary>
	/// Members for the sync, early-detection and triage-result interfaces sit in the regions below;
	/// the rest are form questions.
	/// </summary>
	public class FallRegistration : ISyncModel, ICSVTable, IAutoFormModel, ITriageResult, IEarlyDetection
	{
		#region ISyncModel implementation
		/// <summary>
		/// Kept out of JSON, as is SyncDate; only Saved from this region is serialized.
		/// </summary>
		[JsonIgnore]
		public int Id { get; set; }

		/// <summary>
		/// Starts true for a new instance; because it is serialized, a value read from JSON
		/// replaces the default.
		/// </summary>
		[JsonProperty("saved")] 
		public bool Saved { get; set; } = true;

		[JsonIgnore]
		public DateTime? SyncDate { get; set; }

		[JsonIgnore]
		public string TypeName {
			// Fixed type key, the same for every instance and never serialized.
			get {
				return "FallRegistration";
			}
		}
		#endregion


		#region IEarlyDetection implementation

		[JsonProperty ("for_user")] 
		public string FormTargetUserId { get; set; }

		#endregion


		/// <summary>
		/// AnswerList holds answer keys that match the flag property names below, not the
		/// snake_case codes the array uses; keys and codes are linked only by the getter and setter
		/// code.
		/// </summary>
		[AutoForm ("WhereDidTheFallHappen", MultiSelect = true, AnswerList = new string [] {
			"InTheLivingRoom",
			"OnTheStairs",
			"InTheKitchen",
			"InTheDiningRoom",
			"OnTheToilet",
			"Outdoor",
			"InTheHall",
			"InTheBedroom",
			"AnotherPlace"
		})]
		[ValidationAttributeCheckRequired("WhereDidTheFallHappen","")]
		[JsonProperty ("where_did_the_fall_happen")]
		public string [] WhereDidTheFallHappen {
			// Builds a new array on each read, in the order of the checks below, which is not
			// AnswerList order (AnotherPlace comes before InTheBedroom). Example: InTheKitchen and
			// Outdoor set gives ["in_the_kitchen", "outdoor"]; no flag set gives an empty array,
			// never null.
			get {
				var list = new List<string> ();

				if (InTheLivingRoom)
					list.Add ("in_the_living_room");

				if (OnTheStairs)
					list.Add ("on_the_stairs");

				if (InTheKitchen)
					list.Add ("in_the_kitchen");

				if (InTheDiningRoom)
					list.Add ("in_the_dining_room");

				if (AnotherPlace)
					list.Add ("another_place");

				if (InTheBedroom)
					list.Add ("in_the_bedroom");

				if (InTheHall)
					list.Add ("in_the_hall");

				if (Outdoor)
					list.Add ("outdoor");

				if (OnTheToilet)
					list.Add ("on_the_toilet");

				return list.ToArray ();
			}
			// Replaces rather than merges: every flag is reassigned, so an answer missing from the
			// value is cleared. Example: ["outdoor", "on_the_stairs", "x"] sets Outdoor and
			// OnTheStairs, clears the other seven and ignores "x"; a repeated code still sets just
			// one flag. A null array makes Enumerable.Contains throw ArgumentNullException.
			set {
				InTheLivingRoom = value.Contains ("in_the_living_room");
				OnTheStairs = value.Contains ("on_the_stairs");
				InTheKitchen = value.Contains ("in_the_kitchen");
				InTheDiningRoom = value.Contains ("in_the_dining_room");
				AnotherPlace = value.Contains ("another_place");
				InTheBedroom = value.Contains ("in_the_bedroom");
				InTheHall = value.Contains ("in_the_hall");
				Outdoor = value.Contains ("outdoor");
				OnTheToilet = value.Contains ("on_the_toilet");
			}
		}

		/// <summary>
		/// One flag per answer, marked JsonIgnore so it reaches JSON only through
		/// WhereDidTheFallHappen; its AutoFormMultiAnswer names that parent question.
		/// </summary>
		[JsonIgnore]
		[AutoFormMultiAnswer ("InTheLivingRoom", "WhereDidTheFallHappen")]
		[DbIgnore]
		public bool InTheLivingRoom { get; set; }

		[JsonIgnore]
		[AutoFormMultiAnswer ("OnTheStairs", "WhereDidTheFallHappen")]
		[DbIgnore]
		public bool OnTheStairs { get; set; }

		[JsonIgnore]
		[AutoFormMultiAnswer ("InTheKitchen", "WhereDidTheFallHappen")]
		[DbIgnore]
		public bool InTheKitchen { get; set; }

		[JsonIgnore]
		[AutoFormMultiAnswer ("InTheDiningRoom", "WhereDidTheFallHappen")]
		[DbIgnore]
		public bool InTheDiningRoom { get; set; }

		[JsonIgnore]
		[AutoFormMultiAnswer ("OnTheToilet", "WhereDidTheFallHappen")]
		[DbIgnore]
		public bool OnTheToilet { get; set; }

		[JsonIgnore]
		[AutoFormMultiAnswer ("Outdoor", "WhereDidTheFallHappen")]
		[DbIgnore]
		public bool Outdoor { get; set; }

		[JsonIgnore]
		[AutoFormMultiAnswer ("InTheHall", "WhereDidTheFallHappen")]
		[DbIgnore]
		public bool InTheHall { get; set; }

		[JsonIgnore]
		[AutoFormMultiAnswer ("InTheBedroom", "WhereDidTheFallHappen")]
		[DbIgnore]
		public bool InTheBedroom { get; set; }

		[JsonIgnore]
		[AutoFormMultiAnswer ("AnotherPlace", "WhereDidTheFallHappen")]
		[DbIgnore]
		public bool AnotherPlace { get; set; }

		/// <summary>
		/// Same flag-to-code pattern as WhereDidTheFallHappen; some codes carry words the keys
		/// lack, such as go_over_doorstep_had_electricity_etc.
		/// </summary>
		[AutoForm ("WhatWasThePatientDoing", MultiSelect = true, AnswerList = new string [] {
			"Walking",
			"GoOverDoorstepHadElectricity",
			"UpOfIntoBed",
			"PatientDoesNotKnow",
			"TravelFromOnChair",
			"InBath",
			"TravelFromOnToilet",
			"WasTheGarden",
			"OtherWhatWasThePatientDoing"
		})]		
		[ValidationAttributeCheckRequired("WhatWasThePatientDoing","")]
		[JsonProperty ("what_was_the_patient_doing")]
		public string [] WhatWasThePatientDoing {
			// Order differs from AnswerList: InBath is checked before TravelFromOnChair and
			// PatientDoesNotKnow. Example: Walking and InBath set gives ["walking", "in_bath"].
			get {
				var list = new List<string> ();

				if (Walking)
					list.Add ("walking");

				if (GoOverDoorstepHadElectricity)
					list.Add ("go_over_doorstep_had_electricity_etc");

				if (UpOfIntoBed)
					list.Add ("up_of_or_into_bed");

				if (InBath)
					list.Add ("in_bath");

				if (TravelFromOnChair)
					list.Add ("travel_from_or_to_sit_down_on_chair");

				if (PatientDoesNotKnow)
					list.Add ("patient_does_not_know");

				if (TravelFromOnToilet)
					list.Add ("travel_from_or_to_sit_down_on_the_toilet");

				if (WasTheGarden)
					list.Add ("was_the_garden");

				// The code "other" is also used by the two WhatHappenedToThePatient questions;
				// each setter reads only its own array, so the shared code sets only that
				// question's flag.
				if (OtherWhatWasThePatientDoing)
					list.Add ("other");

				return list.ToArray ();
			}
			set {
				Walking = value.Contains ("walking");
				GoOverDoorstepHadElectricity = value.Contains ("go_over_doorstep_had_electricity_etc");
				UpOfIntoBed = value.Contains ("up_of_or_into_bed");
				InBath = value.Contains ("in_bath");
				TravelFromOnChair = value.Contains ("travel_from_or_to_sit_down_on_chair");
				PatientDoesNotKnow = value.Contains ("patient_does_not_know");
				TravelFromOnToilet = value.Contains ("travel_from_or_to_sit_down_on_the_toilet");
				WasTheGarden = value.Contains ("was_the_garden");
				OtherWhatWasThePatientDoing = value.Contains ("other");
			}
		}

		[JsonIgnore]
		[AutoFormMultiAnswer ("Walking", "WhatWasThePatientDoing")]
		[DbIgnore]
		public bool Walking { get; set; }

		[JsonIgnore]
		[AutoFormMultiAnswer ("GoOverDoorstepHadElectricity", "WhatWasThePatientDoing")]
		[DbIgnore]
		public bool GoOverDoorstepHadElectricity { get; set; }

		[JsonIgnore]
		[AutoFormMultiAnswer ("UpOfIntoBed", "WhatWasThePatientDoing")]
		[DbIgnore]
		public bool UpOfIntoBed { get; set; }

		[JsonIgnore]
		[AutoFormMultiAnswer ("PatientDoesNotKnow", "WhatWasThePatientDoing")]
		[DbIgnore]
		public bool PatientDoesNotKnow { get; set; }

		[JsonIgnore]
		[AutoFormMultiAnswer ("TravelFromOnChair", "WhatWasThePatientDoing")]
		[DbIgnore]
		public bool TravelFromOnChair { get; set; }

		[JsonIgnore]
		[AutoFormMultiAnswer ("InBath", "WhatWasThePatientDoing")]
		[DbIgnore]
		public bool InBath { get; set; }

		[JsonIgnore]
		[AutoFormMultiAnswer ("TravelFromOnToilet", "WhatWasThePatientDoing")]
		[DbIgnore]
		public bool TravelFromOnToilet { get; set; }

		[JsonIgnore]
		[AutoFormMultiAnswer ("WasTheGarden", "WhatWasThePatientDoing")]
		[DbIgnore]
		public bool WasTheGarden { get; set; }

		[JsonIgnore]
		[AutoFormMultiAnswer ("OtherWhatWasThePatientDoing", "WhatWasThePatientDoing")]
		[DbIgnore]
		public bool OtherWhatWasThePatientDoing { get; set; }

		/// <summary>
		/// Five answers; WODizziness maps to without_dizziness, and here the getter adds codes in
		/// AnswerList order.
		/// </summary>
		[AutoForm ("WhatTypeOfFallOcurred", MultiSelect = true, AnswerList = new string [] {
			"StumbleFall",
			"UnexplainedDecline",
			"FallWithLoss",
			"WithDizziness",
			"WODizziness"
		})]		
		[ValidationAttributeCheckRequired("WhatTypeOfFallOcurred","")]
		[JsonProperty ("what_type_of_fall_occurred")]
		public string [] WhatTypeOfFallOcurred {
			get {
				var list = new List<string> ();

				if (StumbleFall)
					list.Add ("stumble_fall_or_other_accidental_fall");

				if (UnexplainedDecline)
					list.Add ("unexplained_decline");

				if (FallWithLoss)
					list.Add ("fall_with_loss_of_consciousness");

				if (WithDizziness)
					list.Add ("with_dizziness");

				if (WODizziness)
					list.Add ("without_dizziness");

				return list.ToArray ();
			}
			set {
				StumbleFall = value.Contains ("stumble_fall_or_other_accidental_fall");
				UnexplainedDecline = value.Contains ("unexplained_decline");
				FallWithLoss = value.Contains ("fall_with_loss_of_consciousness");
				WithDizziness = value.Contains ("with_dizziness");
				WODizziness = value.Contains ("without_dizziness");
			}
		}

		[JsonIgnore]
		[AutoFormMultiAnswer ("StumbleFall", "WhatTypeOfFallOcurred")]
		[DbIgnore]
		public bool StumbleFall { get; set; }

		[JsonIgnore]
		[AutoFormMultiAnswer ("UnexplainedDecline", "WhatTypeOfFallOcurred")]
		[DbIgnore]
		public bool UnexplainedDecline { get; set; }

		[JsonIgnore]
		[AutoFormMultiAnswer ("FallWithLoss", "WhatTypeOfFallOcurred")]
		[DbIgnore]
		public bool FallWithLoss { get; set; }

		[JsonIgnore]
		[AutoFormMultiAnswer ("WithDizziness", "WhatTypeOfFallOcurred")]
		[DbIgnore]
		public bool WithDizziness { get; set; }

		[JsonIgnore]
		[AutoFormMultiAnswer ("WODizziness", "WhatTypeOfFallOcurred")]
		[DbIgnore]
		public bool WODizziness { get; set; }

		/// <summary>
		/// Eight answers; OtherWhatHappenedBy maps to the shared "other" code.
		/// </summary>
		[AutoForm ("WhatHappenedToThePatientByTheFall", MultiSelect = true, AnswerList = new string [] {
			"ApparentlyNothing",
			"Wounds",
			"Violations",
			"Bruises",
			"Pain",
			"Abrasion",
			"Sprain",
			"OtherWhatHappenedBy"
		})]		
		[JsonProperty ("what_happened_to_the_patient_by_the_fall")]
		[ValidationAttributeCheckRequired("WhatHappenedToThePatientByTheFall","")]
		public string [] WhatHappenedToThePatientByTheFall {
			get {
				var list = new List<string> ();

				if (ApparentlyNothing)
					list.Add ("apparently_nothing");

				if (Wounds)
					list.Add ("wounds");

				if (Violations)
					list.Add ("violations");

				if (Bruises)
					list.Add ("bruises");

				if (Pain)
					list.Add ("pain");

				if (Abrasion)
					list.Add ("abrasion");

				if (Sprain)
					list.Add ("sprain");

				if (OtherWhatHappenedBy)
					list.Add ("other");

				return list.ToArray ();
			}
			// Example: ["apparently_nothing", "pain"] sets those two flags and clears the other
			// six; nothing here makes ApparentlyNothing exclusive of the injury answers.
			set {
				ApparentlyNothing = value.Contains ("apparently_nothing");
				Wounds = value.Contains ("wounds");
				Violations = value.Contains ("violations");
				Bruises = value.Contains ("bruises");
				Pain = value.Contains ("pain");
				Abrasion = value.Contains ("abrasion");
				Sprain = value.Contains ("sprain");
				OtherWhatHappenedBy = value.Contains ("other");
			}
		}

		[JsonIgnore]
		[AutoFormMultiAnswer ("ApparentlyNothing", "WhatHappenedToThePatientByTheFall")]
		[DbIgnore]
		public bool ApparentlyNothing { get; set; }

		[JsonIgnore]
		[AutoFormMultiAnswer ("Wounds", "WhatHappenedToThePatientByTheFall")]
		[DbIgnore]
		public bool Wounds { get; set; }

		[JsonIgnore]
		[AutoFormMultiAnswer ("Violations", "WhatHappenedToThePatientByTheFall")]
		[DbIgnore]
		public bool Violations { get; set; }

		[JsonIgnore]
		[AutoFormMultiAnswer ("Bruises", "WhatHappenedToThePatientByTheFall")]
		[DbIgnore]
		public bool Bruises { get; set; }

		[JsonIgnore]
		[AutoFormMultiAnswer ("Pain", "WhatHappenedToThePatientByTheFall")]
		[DbIgnore]
		public bool Pain { get; set; }

		[JsonIgnore]
		[AutoFormMultiAnswer ("Abrasion", "WhatHappenedToThePatientByTheFall")]
		[DbIgnore]
		public bool Abrasion { get; set; }

		[JsonIgnore]
		[AutoFormMultiAnswer ("Sprain", "WhatHappenedToThePatientByTheFall")]
		[DbIgnore]
		public bool Sprain { get; set; }
		[JsonIgnore]
		[AutoFormMultiAnswer ("OtherWhatHappenedBy", "WhatHappenedToThePatientByTheFall")]
		[DbIgnore]
		public bool OtherWhatHappenedBy { get; set; }
		/// <summary>
		/// Five answers in the same pattern; OtherWhatHappenedAfter also maps to "other".
		/// </summary>
		[AutoForm ("WhatHappenedToThePatientAfterTheFall", MultiSelect = true, AnswerList = new string [] {
			"Hospital",
			"MedicalContact",
			"Bandage",
			"Nothing",
			"OtherWhatHappenedAfter"
		})]	
		[ValidationAttributeCheckRequired("WhatHappenedToThePatientAfterTheFall","")]
		[JsonProperty ("what_happened_to_the_patient_after_the_fall")]
		public string [] WhatHappenedToThePatientAfterTheFall {
			get {
				var list = new List<string> ();

				if (Hospital)
					list.Add ("hospital");

				if (MedicalContact)
					list.Add ("medical_contact");

				if (Bandage)
					list.Add ("bandage");

				if (Nothing)
					list.Add ("nothing");

				if (OtherWhatHappenedAfter)
					list.Add ("other");

				return list.ToArray ();
			}
			// An empty array clears all five flags, including Nothing, so no answer and the
			// Nothing answer stay distinct.
			set {
				Hospital = value.Contains ("hospital");
				MedicalContact = value.Contains ("medical_contact");
				Bandage = value.Contains ("bandage");
				Nothing = value.Contains ("nothing");
				OtherWhatHappenedAfter = value.Contains ("other");
			}
		}

		[JsonIgnore]
		[AutoFormMultiAnswer ("Hospital", "WhatHappenedToThePatientAfterTheFall")]
		[DbIgnore]
		public bool Hospital { get; set; }

		[JsonIgnore]
		[AutoFormMultiAnswer ("MedicalContact", "WhatHappenedToThePatientAfterTheFall")]
		[DbIgnore]
		public bool MedicalContact { get; set; }

		[JsonIgnore]
		[AutoFormMultiAnswer ("Bandage", "WhatHappenedToThePatientAfterTheFall")]
		[DbIgnore]
		public bool Bandage { get; set; }

		[JsonIgnore]
		[AutoFormMultiAnswer ("Nothing", "WhatHappenedToThePatientAfterTheFall")]
		[DbIgnore]
		public bool Nothing { get; set; }

		[JsonIgnore]
		[AutoFormMultiAnswer ("OtherWhatHappenedAfter", "WhatHappenedToThePatientAfterTheFall")]
		[DbIgnore]
		public bool OtherWhatHappenedAfter { get; set; }

		/// <summary>
		/// Single-choice question kept as one string; AnswerResponseList gives, by position, the
		/// code for each AnswerList key, so DontKnow pairs with idk. GroupName puts it with the
		/// other RiscAssesment questions.
		/// </summary>
		[AutoForm ("HadThePatientLostOfConsciousnessByTheFall",
			GroupName = "RiscAssesment",
			AnswerList = new string [] {
				"Yes",
				"No",
				"DontKnow"
			},
			AnswerResponseList = new string [] {
				"yes",
				"no",
				"idk"
			})]		
		[ValidationAttributeCheckRequired("HadThePatientLostOfConsciousnessByTheFall","")]
		[JsonProperty ("had_the_patient_lost_of_consciousness_by_the_fall")]
		public string HadThePatientLostOfConsciousnessByTheFall { get; set; }

		/// <summary>
		/// Same Yes/No/DontKnow scheme and group as the question above, as are the next two.
		/// </summary>
		[AutoForm ("DoThePatientSufferFromBalanceProblems",
			GroupName = "RiscAssesment",
			AnswerList = new string [] {
				"Yes",
				"No",
				"DontKnow"
			},
			AnswerResponseList = new string [] {
				"yes",
				"no",
				"idk"
			})]
		[ValidationAttributeCheckRequired("DoThePatientSufferFromBalanceProblems","")]
		[JsonProperty ("do_the_patient_suffer_from_balance_problems")]
		public string DoThePatientSufferFromBalanceProblems { get; set; }

		[AutoForm ("HasThePatientExperiencedMoreFallsInThePastYear",
			GroupName = "RiscAssesment",
			AnswerList = new string [] {
				"Yes",
				"No",
				"DontKnow"
			},
			AnswerResponseList = new string [] {
				"yes",
				"no",
				"idk"
			})]		
		[ValidationAttributeCheckRequired("HasThePatientExperiencedMoreFallsInThePastYear","")]
		[JsonProperty ("has_the_patient_experienced_more_falls_in_the_past_year")]
		public string HasThePatientExperiencedMoreFallsInThePastYear { get; set; }

		[AutoForm ("DoPatientSufferFromDizziness",
			GroupName = "RiscAssesment",
			AnswerList = new string [] {
				"Yes",
				"No",
				"DontKnow"
			},
			AnswerResponseList = new string [] {
				"yes",
				"no",
				"idk"
			})]		
		[ValidationAttributeCheckRequired("DoPatientSufferFromDizziness","")]
		[JsonProperty ("do_patient_suffer_from_dizziness")]
		public string DoPatientSufferFromDizziness { get; set; }

		/// <summary>
		/// The AutoForm key TriageColor differs from the property name and its JSON name "color";
		/// Green, Yellow and Red pair by position with their lowercase codes.
		/// </summary>
		[AutoForm ("TriageColor",
			GroupName = "Triage",
			AnswerList = new string [] {
				"Green",
				"Yellow",
				"Red"
			},
			AnswerResponseList = new string [] {
				"green",
				"yellow",
				"red"
			})]
		[ValidationAttributeCheckRequired("TriageColor","")]
		[JsonProperty ("color")]
		public string Color { get; set; }

		/// <summary>
		/// Free text with no required-check attribute, unlike the questions above.
		/// </summary>
		[JsonProperty ("comment")]
		public string Comment { get; set; }

		#region ITriageResult implementation
		/// <summary>
		/// Messages is never serialized; only the single Message travels in JSON under "message",
		/// and nothing in this class keeps the two in step.
		/// </summary>
		[JsonIgnore]
		public string [] Messages { get; set; }
		[JsonProperty ("message")]
		public string Message { get; set; }

		#endregion
	}
}
