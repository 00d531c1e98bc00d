/*
 * Keeps a COPD record and a pregnancy record as JSON strings in key-value storage, keyed by their
 * type names, and returns an empty record when nothing usable is stored.
 */
using ObvaTec.Common.Model;
using Cirrious.CrossCore.Platform;
using System;
using Cirrious.CrossCore;

namespace ObvaTec.Common.Services.COPD
{
	public class COPDPersistence : ICOPDPersistence
	{
		readonly IStorage _storage;
		readonly IMvxJsonConverter _json;

		public COPDPersistence(IStorage storage, IMvxJsonConverter json)
		{
			_storage = storage;
			_json = json;
		}

		/// <summary>
		/// Each read deserializes a new object, so edits to it persist only after it is assigned
		/// back here.
		/// </summary>
		public COPDRecord COPDRecord
		{
			get
			{
				var value = _storage.GetString("COPDRecord");
				if (String.IsNullOrEmpty(value))
				{
					return new COPDRecord();
				}
				return _json.DeserializeObject<COPDRecord>(value) ?? new COPDRecord();
			}
			set
			{
				var str  = _json.SerializeObject(value);
				_storage.SetString("COPDRecord", str);
			}
		}

		public void Reset()
		{
			// Overwrites only the stored COPD record and leaves PregnantRecord as it is.
			COPDRecord = new COPDRecord();
		}

		public PregnantRecord PregnantRecord
		{
			get
			{
				var value = _storage.GetString("PregnantRecord");
				if (String.IsNullOrEmpty(value))
				{
					return new PregnantRecord();
				}
				return _json.DeserializeObject<PregnantRecord>(value) ?? new PregnantRecord();
			}
			set
			{
				var str  = _json.SerializeObject(value);
				_storage.SetString("PregnantRecord", str);
			}
		}
	}
}
