/*
 * Controls the local log: start logging, read or clean it, and add flags. Bool flags come back as
 * strings, because ReadFlags returns a string dictionary.
 */
using System.Collections.Generic;

namespace ObvaTec.Common.Services.Analytics
{
    public interface ILoggingService
    {
        string ReadLog();

        Dictionary<string, string> ReadFlags();

        void StartLogging();

        void CleanLog();

        void AddFlag(string key, string value);

        void AddFlag(string key, bool value);
    }
}
