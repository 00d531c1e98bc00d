/*
 * Posts a COPD or pregnancy record to a URL; the callback receives a success flag and a message
 * string.
 */
using System;
using ObvaTec.Common.Model;

namespace ObvaTec.Common.Services.COPD
{
    public interface ICOPDUploadService
    {
        void SendToServer(string url, COPDRecord record, Action<bool, string> success);

        void SendToServer(string url, PregnantRecord record, Action<bool, string> success);
    }
}
