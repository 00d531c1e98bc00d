/*
 * Runs two URL-based fetches, one for user baselines and one for profile image records, and each
 * reports a success flag and a list to a callback.
 */
using System;
using System.Collections.Generic;
using ObvaTec.Common.Model.EarlyDetection;

namespace ObvaTec.Common.Portable.Services.NetServices
{
    public interface IEDUserService
    {
        void GetUsersData(string url, Action<bool, List<UserBaseline>> callback);

        void GetProfileImageDates(string url, Action<bool, List<ProfileImage>> callback);
    }
}
