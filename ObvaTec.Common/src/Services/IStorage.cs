/*
 * Typed key-value storage with setters and getters for int, long, string, bool and double. Bool
 * values have a second getter, GetBoolTrue, beside GetBool, and CleanData wipes the stored
 * entries.
 */
namespace ObvaTec.Common.Services
{
    public interface IStorage
    {
        void SetInt(string key, int value);

        void SetLong(string key, long value);

        void SetString(string key, string value);

        void SetBool(string key, bool value);

        int GetInt(string key);

        long GetLong(string key);

        string GetString(string key);

        bool GetBool(string key);

        bool GetBoolTrue(string key);

        double GetDouble(string key);

        void SetDouble(string key, double value);

        void CleanData();
    }
}
