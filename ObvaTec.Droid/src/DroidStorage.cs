/*
 * Persists simple key/value settings in the app's private SharedPreferences file through one
 * editor created up front. Every setter writes and commits synchronously. Every getter falls back
 * to a fixed default when the key is absent.
 */
using Android.Content;
using ObvaTec.Common.Services;

namespace ObvaTec.Droid
{
    public class DroidStorage : IStorage
    {
        ISharedPreferences prefs;
        /// <summary>
        /// A single editor is reused by all setters; a change is only persisted once Commit runs,
        /// which each setter does straight after its put.
        /// </summary>
        ISharedPreferencesEditor editor;

        public DroidStorage(Context context)
        {
            prefs = context.GetSharedPreferences("obvatec", FileCreationMode.Private);
            editor = prefs.Edit();
        }

        public void SetInt(string key, int value)
        {
            editor.PutInt(key, value);
            editor.Commit();
        }

        public void SetLong(string key, long value)
        {
            editor.PutLong(key, value);
            editor.Commit();
        }

        public void SetString(string key, string value)
        {
            editor.PutString(key, value);
            editor.Commit();
        }

        public void SetBool(string key, bool value)
        {
            editor.PutBoolean(key, value);
            editor.Commit();
        }

        public int GetInt(string key)
        {
            return prefs.GetInt(key, 0);
        }

        public long GetLong(string key)
        {
            return prefs.GetLong(key, 0);
        }

        public string GetString(string key)
        {
            return prefs.GetString(key, "");
        }

        public bool GetBool(string key)
        {
            return prefs.GetBoolean(key, false);
        }

        /// <summary>
        /// Same as GetBool, except that an absent key reads as true, for flags that default to on.
        /// </summary>
        public bool GetBoolTrue(string key)
        {
            return prefs.GetBoolean(key, true);
        }

        public double GetDouble(string key)
        {
            // Doubles are stored as 32-bit floats, so precision is lost: 0.1 reads back as about
            // 0.10000000149.
            return prefs.GetFloat(key, 0.0f);
        }

        public void SetDouble(string key, double value)
        {
            editor.PutFloat(key, (float)value);
            editor.Commit();
        }

        public void CleanData()
        {
            // Clear removes every key in this preferences file, not only keys written through this
            // class.
            editor.Clear();
            editor.Commit();
        }
    }
}
