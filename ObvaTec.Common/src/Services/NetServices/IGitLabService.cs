/*
 * Posts an Issue and reports an int result. FormatDescription builds the issue text from a log
 * report and device info.
 */
using System;
using ObvaTec.Common.Model;

namespace ObvaTec.Common.Services.NetServices
{
    public interface IGitLabService
    {
        void PostIssue(Issue issue, Action<int> callback);

        string FormatDescription(LogReport logReport, DeviceInfo deviceInfo);
    }
}
