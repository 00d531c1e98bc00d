/*
 * Generic poster for any class-typed measurement; the callback receives success, a message and an
 * MvxColor.
 */
using System;
using Cirrious.CrossCore.UI;

namespace ObvaTec.Common.Services.EarlyDetection
{
    public interface IBaseMeasureService<TData> where TData : class
    {
        void Post(string url, TData data, Action<bool, string, MvxColor> callback);
    }
}
