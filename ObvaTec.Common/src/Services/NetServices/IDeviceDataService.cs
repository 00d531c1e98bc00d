/*
 * Records one device reading or an array of readings at a URL, and reports a success flag and a
 * message.
 */
using System;
using ObvaTec.Common.Model;

namespace ObvaTec.Common.Services.NetServices
{
    public interface IDeviceDataService
    {
        void RecordDeviceData(string url, DeviceData deviceData, Action<bool, string> callback);

        void RecordDeviceData(string url, DeviceData[] deviceData, Action<bool, string> callback);

    }
}
