/*
 * Sends locally recorded health measurements, device readings, log reports and message read-marks
 * to the server when its host is reachable, and otherwise stores them in the local event
 * repository for a later pass. Every Post method first calls CanSyncData, then either hands the
 * record to a network service or writes it straight to the repository and reports Offline to its
 * optional callback. Most Post methods, on a successful upload, stamp SyncDate and write the
 * record back through the repository. SyncData drives the batch path: it gathers unsynced records,
 * dispatches each by exact runtime type, cleans synced data, then refreshes citizens and decision
 * trees. Citizen lists come from the server or the database depending on admin rights,
 * reachability, stored count, a change flag and record corruption, with profile images fetched on
 * a background task.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Cirrious.CrossCore;
using Cirrious.MvvmCross.Plugins.Network.Reachability;
using ObvaTec.Common.Model;
using ObvaTec.Common.Model.EarlyDetection;
using ObvaTec.Common.Portable.Services.EarlyDetection;
using ObvaTec.Common.Portable.Services.NetServices;
using ObvaTec.Common.Services.Analytics;
using ObvaTec.Common.Services.COPD;
using ObvaTec.Common.Services.Repository;
using ObvaTec.Common.Utils;
using Cirrious.CrossCore.UI;

namespace ObvaTec.Common.Services.NetServices
{
    /// <summary>
    /// Implements ISyncDataService; holds no mutable state of its own beyond the services resolved
    /// at construction, so all persistence goes through the event repository and the app settings.
    /// </summary>
    public class SyncDataService : ISyncDataService
    {
        private readonly IEventRepository _eventRepository;
        /// <summary>
        /// Used only by CanSyncData, which every network path in this class goes through first.
        /// </summary>
        private readonly IMvxReachability _reachability;
        /// <summary>
        /// Supplies DomainUrl, the base of nearly every endpoint, DeviceDataUrl, the IsAdmin and
        /// CitizensChange flags, ModulesAvailable and the cached TreesXml.
        /// </summary>
        private readonly IAppSettings _appSettings;
        private readonly IEDMeasureService _measureService;
        private readonly IDeviceDataService _deviceDataService;
        private readonly ICOPDUploadService _copdUploadService;
        private readonly IEDUserService _userService;
        private readonly IGitLabService _gitLabService;
        private readonly IDecisionTreeService _decisionTreeService;
		private readonly IMessageService _messageService;

		/// <summary>
		/// Pulls every dependency from the MvvmCross IoC container, some by Resolve and some by
		/// GetSingleton, so these services must be registered before this class is built.
		/// </summary>
		public SyncDataService()
        {
            _eventRepository = Mvx.Resolve<IEventRepository>();
            _reachability = Mvx.Resolve<IMvxReachability>();
            _appSettings = Mvx.GetSingleton<IAppSettings>();
            _measureService = Mvx.GetSingleton<IEDMeasureService>();
            _deviceDataService = Mvx.Resolve<IDeviceDataService>();
            _copdUploadService = Mvx.Resolve<ICOPDUploadService>();
            _userService = Mvx.Resolve<IEDUserService>();
            _gitLabService = Mvx.GetSingleton<IGitLabService>();
            _decisionTreeService = Mvx.Resolve<IDecisionTreeService>();
			_messageService = Mvx.GetSingleton<IMessageService>();
        }

        /// <summary>
        /// Answers whether the server host can be reached; an empty or null DomainUrl gives false
        /// without touching the network.
        /// </summary>
        public bool CanSyncData()
        {
            var urlHost = _appSettings.DomainUrl;
            if (String.IsNullOrEmpty(urlHost))
                return false;

			if (urlHost.StartsWith("http:") || urlHost.StartsWith("https:"))
			{
				Uri urlHostUri;
				if (Uri.TryCreate(urlHost, UriKind.Absolute, out urlHostUri))
				{
					urlHost = urlHostUri.Host;
				}
			}

            return _reachability.IsHostReachable(urlHost);
        }

        /// <summary>
        /// Runs one full sync pass in a fixed order: upload pending records, clean synced data in
        /// the repository, refresh the citizen list, then refresh the decision trees.
        /// </summary>
        public void SyncData()
        {
            // Post all data pending of POST
            var dataNoSync = GetDataNoSync();
            // Records are posted one at a time in the order GetDataNoSync builds them, with no
            // callback, so per-record outcomes are not collected here.
            foreach (var item in dataNoSync)
            {
                PostData(item);
            }

            _eventRepository.CleanSyncData();

            // Update users;
            GetCitizens((citizens) => { });

            // When offline, GetDecisionTree calls back with the current TreesXml, so the setting
            // is reassigned unchanged.
            GetDecisionTree((list) =>
            {
                _appSettings.TreesXml = list;
            }, (error) =>
            {
                // The error arrives as a string, so it is wrapped in a new Exception to fit the
                // insights reporting call.
                Mvx.GetSingleton<IInsightsService>().ReportError(new Exception(error));
            });
        }

        /// <summary>
        /// Dispatches on the exact runtime type, so a subclass of any listed type, or any unlisted
        /// type, matches no branch and is skipped without error. Each upload is started without a
        /// callback.
        /// </summary>
        private void PostData(ISyncModel syncModel)
        {
            if (syncModel.GetType() == typeof(BMIData))
            {
                PostBMIData((BMIData)syncModel);
            }
            else if (syncModel.GetType() == typeof(ChairTestData))
            {
                PostChairData((ChairTestData)syncModel);
            }
            else if (syncModel.GetType() == typeof(ChangeSchemaData))
            {
                PostChangeSchemaData((ChangeSchemaData)syncModel);
            }
            else if (syncModel.GetType() == typeof(PostDepressionSchemaData))
            {
                PostDepressionData((PostDepressionSchemaData)syncModel);
            }
            else if (syncModel.GetType() == typeof(NutritionSchema))
            {
                PostNutritionSchema((NutritionSchema)syncModel);
            }
            else if (syncModel.GetType() == typeof(PainScaleData))
            {
                PostScaleData((PainScaleData)syncModel);
            }
            else if (syncModel.GetType() == typeof(TobsData))
            {
                PostTobsData((TobsData)syncModel);
            }
            else if (syncModel.GetType() == typeof(DeviceData))
            {
                // The cast to DeviceData selects the single-record overload of PostBT, not the
                // array overload.
                PostBT((DeviceData)syncModel, null);
            }
            else if (syncModel.GetType() == typeof(COPDRecord))
            {
                PostMeasure((COPDRecord)syncModel);
            }
            else if (syncModel.GetType() == typeof(PregnantRecord))
            {
                PostPregnant((PregnantRecord)syncModel);
            }
            else if (syncModel.GetType() == typeof(LogReport))
            {
                PostReport((LogReport)syncModel);
            }
            else if (syncModel.GetType() == typeof(EarlySignsSchemaData))
            {
                PostEarlySigns((EarlySignsSchemaData)syncModel);
            }
            else if (syncModel.GetType() == typeof(FallRegistration))
            {
                PostFallRegistration((FallRegistration)syncModel);
            }
            else if (syncModel.GetType() == typeof(Message))
            {
                // Message items are not uploaded as data; they are marked as read on the server.
                MarkReadMessage((Message)syncModel);
            }
        }

        /// <summary>
        /// Concatenates fourteen repository queries in a fixed order; this order is the order in
        /// which SyncData posts the records. An empty repository gives an empty list, not null.
        /// </summary>
        public List<ISyncModel> GetDataNoSync()
        {
            List<ISyncModel> resultList = new List<ISyncModel>();
            resultList.AddRange(_eventRepository.GetBMIDataNoSync());
            resultList.AddRange(_eventRepository.GetChairTestDataNoSync());
            resultList.AddRange(_eventRepository.GetChangeSchemaDataNoSync());
            resultList.AddRange(_eventRepository.GetDepressionDataNoSync());
            resultList.AddRange(_eventRepository.GetNutritionSchemaNoSync());
            resultList.AddRange(_eventRepository.GetPainScaleDataNoSync());
            resultList.AddRange(_eventRepository.GetTobsDataNoSync());
            resultList.AddRange(_eventRepository.GetDeviceDataNoSync());
            resultList.AddRange(_eventRepository.GetMeasuresNoSync());
            resultList.AddRange(_eventRepository.GetLogReportNoSync());
            resultList.AddRange(_eventRepository.GetPregnantDataNoSync());
            resultList.AddRange(_eventRepository.GetEarlySignsNoSync());
            resultList.AddRange(_eventRepository.GetFallRegistrationNoSync());
			resultList.AddRange(_eventRepository.GetMessagesToAcknowledgedNoSync());

            return resultList;
        }

        /// <summary>
        /// Takes a two-argument callback, so the colour returned by the measure service is dropped
        /// for BMI results.
        /// </summary>
        public void PostBMIData(BMIData bmiData, Action<EnumSuccessNetwork, string> callback = null)
        {
            if (CanSyncData())
            {
                var url = string.Format("{0}offline/index/saveBmi", _appSettings.DomainUrl);
                _measureService.PostBMIData(url, bmiData, (success, messages, color) =>
                {
                    // SyncDate is set before the insert so the stored row carries the upload time;
                    // on failure nothing is written here.
                    if (success)
                    {
                        bmiData.SyncDate = DateTime.Now;
                        _eventRepository.InsertBMIData(bmiData);
                    }

                    RaiseCallBack(success, messages, callback);
                });
            }
            else
            {
                // Offline, the record is stored with its SyncDate untouched and the caller is told
                // Offline, paired with the localized success text.
                _eventRepository.InsertBMIData(bmiData);
                if (callback != null)
                    callback(EnumSuccessNetwork.Offline, "data_submitted_succesfully".Local());
            }
        }

        /// <summary>
        /// Same flow as PostBMIData, but the service's colour is passed through to the callback;
        /// the offline path always reports green.
        /// </summary>
        public void PostChairData(ChairTestData testData, Action<EnumSuccessNetwork, string, MvxColor> callback = null)
        {
            if (CanSyncData())
            {
                var url = string.Format("{0}offline/index/saveStoletest", _appSettings.DomainUrl);
                _measureService.PostChairTestData(url, testData, (success, messages, color) =>
                {
                    if (success)
                    {
                        testData.SyncDate = DateTime.Now;
                        _eventRepository.InsertMeasureChairTestData(testData);
                    }

                    RaiseCallBack(success, messages, callback, color);
                });
            }
            else
            {
                _eventRepository.InsertMeasureChairTestData(testData);
                if (callback != null)
                    callback(EnumSuccessNetwork.Offline, "data_submitted_succesfully".Local(), MvxColors.Green);
            }
        }

        /// <summary>
        /// Both flags are locals captured by the completion lambda, so if the measure service
        /// invokes the completion more than once, extraAction runs at most once (and only after a
        /// failure) and the callback fires at most once. A later success still stamps and stores
        /// the record but raises no second callback.
        /// </summary>
        public void PostChangeSchemaData(ChangeSchemaData schemaData, Action<EnumSuccessNetwork, string, MvxColor> callback = null, Action extraAction = null)
        {
            //Cuando el schema no funciona bien, esto llama dos veces a la misma función
            var extraActionCalled = false;
            var callbackCalled = false;
            if (CanSyncData())
            {
                var url = string.Format("{0}offline/index/saveChange", _appSettings.DomainUrl);
                _measureService.PostChangeSchemaData(url, schemaData, (success, messages, color) =>
                {
                    if (!success)
                    {
                        if (extraAction != null && !extraActionCalled)
                        {
                            extraActionCalled = true;
                            extraAction();
                        }
                    }
                    else
                    {
                        schemaData.SyncDate = DateTime.Now;
                        _eventRepository.InsertMeasureSchemaData(schemaData);
                    }

                    if (!callbackCalled)
                    {
                        callbackCalled = true;
                        RaiseCallBack(success, messages, callback, color);
                    }
                });
            }
            else
            {
                _eventRepository.InsertMeasureSchemaData(schemaData);
                if (callback != null)
                    callback(EnumSuccessNetwork.Offline, "data_submitted_succesfully".Local(), MvxColors.Green);
            }
        }

        public void PostDepressionData(PostDepressionSchemaData schemaData, Action<EnumSuccessNetwork, string, MvxColor> callback = null)
        {
            if (CanSyncData())
            {
                var url = string.Format("{0}offline/index/saveDepression", _appSettings.DomainUrl);
                _measureService.PostDepressionData(url, schemaData, (success, messages, color) =>
                {
                    if (success)
                    {
                        schemaData.SyncDate = DateTime.Now;
                        _eventRepository.InsertDepressionSchemaData(schemaData);
                    }

                    RaiseCallBack(success, messages, callback, color);
                });
            }
            else
            {
                _eventRepository.InsertDepressionSchemaData(schemaData);
                if (callback != null)
                    callback(EnumSuccessNetwork.Offline, "data_submitted_succesfully".Local(), MvxColors.Green);
            }
        }

        /// <summary>
        /// Unlike PostChangeSchemaData, there is no guard here: extraAction runs on every failed
        /// completion and before the callback, and it is never run on the offline path.
        /// </summary>
        public void PostNutritionSchema(NutritionSchema schemaData, Action<EnumSuccessNetwork, string, MvxColor> callback = null, Action extraAction = null)
        {
            if (CanSyncData())
            {
                var url = string.Format("{0}offline/index/saveNutrition", _appSettings.DomainUrl);
                _measureService.PostNutritionSchemaData(url, schemaData, (success, messages, color) =>
                {
                    if (!success)
                    {
                        if (extraAction != null)
                            extraAction();
                    }
                    else
                    {
                        schemaData.SyncDate = DateTime.Now;
                        _eventRepository.InsertMeasureNutritionData(schemaData);
                    }
                    RaiseCallBack(success, messages, callback, color);
                });
            }
            else
            {
                _eventRepository.InsertMeasureNutritionData(schemaData);
                if (callback != null)
                    callback(EnumSuccessNetwork.Offline, "data_submitted_succesfully".Local(), MvxColors.Green);
            }
        }

        /// <summary>
        /// Here extraAction follows success rather than failure: it runs after the callback on a
        /// successful upload, and also after the callback when offline, but not when the upload
        /// fails.
        /// </summary>
        public void PostScaleData(PainScaleData painData, Action<EnumSuccessNetwork, string, MvxColor> callback = null, Action extraAction = null)
        {
            if (CanSyncData())
            {
                string url = string.Format("{0}offline/index/savePainscale", _appSettings.DomainUrl);
                _measureService.PostPainScaleData(url, painData, (success, messages, color) =>
                {
                    if (success)
                    {
                        painData.SyncDate = DateTime.Now;
                        _eventRepository.InsertPainScaleData(painData);
                    }

                    RaiseCallBack(success, messages, callback, color);
                    if (success && extraAction != null)
                        extraAction();
                });
            }
            else
            {
                _eventRepository.InsertPainScaleData(painData);
                if (callback != null)
                    callback(EnumSuccessNetwork.Offline, "data_submitted_succesfully".Local(), MvxColors.Green);
                if (extraAction != null)
                    extraAction();
            }
        }

        /// <summary>
        /// Same upload, stamp and store flow as the other measure posts, using the saveTobs
        /// endpoint.
        /// </summary>
        public void PostTobsData(TobsData tobsData, Action<EnumSuccessNetwork, string, MvxColor> callback = null)
        {
            if (CanSyncData())
            {
                var url = string.Format("{0}offline/index/saveTobs", _appSettings.DomainUrl);
                _measureService.PostTobsData(url, tobsData, (success, messages, color) =>
                {
                    if (success)
                    {
                        tobsData.SyncDate = DateTime.Now;
                        _eventRepository.InsertMeasureTobsData(tobsData);
                    }
                    RaiseCallBack(success, messages, callback, color);
                });
            }
            else
            {
                _eventRepository.InsertMeasureTobsData(tobsData);
                if (callback != null)
                    callback(EnumSuccessNetwork.Offline, "data_submitted_succesfully".Local(), MvxColors.Green);
            }
        }

        /// <summary>
        /// Same flow, using the saveEarlysigns endpoint and InsertEarlySigns for both stamped and
        /// offline storage.
        /// </summary>
        public void PostEarlySigns(EarlySignsSchemaData signsData, Action<EnumSuccessNetwork, string, MvxColor> callback = null)
        {
            if (CanSyncData())
            {
                var url = string.Format("{0}offline/index/saveEarlysigns", _appSettings.DomainUrl);
                _measureService.PostEarlySigns(url, signsData, (success, messages, color) =>
                {
                    if (success)
                    {
                        signsData.SyncDate = DateTime.Now;
                        _eventRepository.InsertEarlySigns(signsData);
                    }

                    RaiseCallBack(success, messages, callback, color);
                });
            }
            else
            {
                _eventRepository.InsertEarlySigns(signsData);
                if (callback != null)
                    callback(EnumSuccessNetwork.Offline, "data_submitted_succesfully".Local(), MvxColors.Green);
            }
        }

        public void PostFallRegistration(FallRegistration fallRegistration, Action<EnumSuccessNetwork, string, MvxColor> callback = null)
        {
            if (CanSyncData())
            {
                // This endpoint sits under offline/offline/, not the offline/index/ path the other
                // measure posts use.
                var url = string.Format("{0}offline/offline/createFallRegistration", _appSettings.DomainUrl);
                _measureService.PostFallRegistration(url, fallRegistration, (success, messages, color) =>
                {
                    if (success)
                    {
                        fallRegistration.SyncDate = DateTime.Now;
                        _eventRepository.InsertFallRegistration(fallRegistration);
                    }

                    RaiseCallBack(success, messages, callback, color);
                });
            }
            else
            {
                _eventRepository.InsertFallRegistration(fallRegistration);
                if (callback != null)
                    callback(EnumSuccessNetwork.Offline, "data_submitted_succesfully".Local(), MvxColors.Green);
            }
        }

        /// <summary>
        /// The COPD upload service receives the bare DomainUrl rather than a full endpoint, and the
        /// boolean result is mapped to Success or Failed inline instead of through RaiseCallBack.
        /// </summary>
        public void PostMeasure(COPDRecord copdRecord, Action<EnumSuccessNetwork, string> callback = null)
        {
            if (CanSyncData())
            {
                _copdUploadService.SendToServer(_appSettings.DomainUrl, copdRecord, (success, message) =>
                {
                    if (success)
                    {
                        copdRecord.SyncDate = DateTime.Now;
                        _eventRepository.InsertCOPDData(copdRecord);
                        if (callback != null)
                            callback(EnumSuccessNetwork.Success, message);
                    }
                    else
                    {
                        if (callback != null)
                            callback(EnumSuccessNetwork.Failed, message);
                    }
                });
            }
            else
            {
                _eventRepository.InsertCOPDData(copdRecord);
                if (callback != null)
                    callback(EnumSuccessNetwork.Offline, "data_submitted_succesfully".Local());
            }
        }

        /// <summary>
        /// Uses the same COPD upload service and result mapping as PostMeasure, but stores through
        /// InsertPregnantData.
        /// </summary>
        public void PostPregnant(PregnantRecord pregnantRecord, Action<EnumSuccessNetwork, string> callback = null)
        {
            if (CanSyncData())
            {
                _copdUploadService.SendToServer(_appSettings.DomainUrl, pregnantRecord, (success, message) =>
                {
                    if (success)
                    {
                        pregnantRecord.SyncDate = DateTime.Now;
                        _eventRepository.InsertPregnantData(pregnantRecord);
                        if (callback != null)
                            callback(EnumSuccessNetwork.Success, message);
                    }
                    else
                    {
                        if (callback != null)
                            callback(EnumSuccessNetwork.Failed, message);
                    }
                });
            }
            else
            {
                _eventRepository.InsertPregnantData(pregnantRecord);
                if (callback != null)
                    callback(EnumSuccessNetwork.Offline, "data_submitted_succesfully".Local());
            }
        }

        /// <summary>
        /// Batch form: the endpoint is DeviceDataUrl with "Many" appended, so a DeviceDataUrl of X
        /// becomes XMany. On success each item gets its own DateTime.Now stamp before the whole
        /// array is stored in one insert.
        /// </summary>
        public void PostBT(DeviceData[] devicesData, Action<EnumSuccessNetwork, string> callback = null)
        {
            if (CanSyncData())
            {
                _deviceDataService.RecordDeviceData(_appSettings.DeviceDataUrl + "Many", devicesData, (success, message) =>
                {
                    if (success)
                    {
                        foreach (var item in devicesData)
                        {
                            item.SyncDate = DateTime.Now;
                        }
                        _eventRepository.InsertDeviceData(devicesData);
                        if (callback != null)
                            callback(EnumSuccessNetwork.Success, message);
                    }
                    else
                    {
                        if (callback != null)
                            callback(EnumSuccessNetwork.Failed, message);
                    }
                });
            }
            else
            {
                _eventRepository.InsertDeviceData(devicesData);
                if (callback != null)
                    callback(EnumSuccessNetwork.Offline, "data_submitted_succesfully".Local());
            }
        }

        /// <summary>
        /// Single-record form used by PostData; it posts to DeviceDataUrl unchanged.
        /// </summary>
        public void PostBT(DeviceData deviceData, Action<EnumSuccessNetwork, string> callback = null)
        {
            if (CanSyncData())
            {
                _deviceDataService.RecordDeviceData(_appSettings.DeviceDataUrl, deviceData, (success, message) =>
                {
                    if (success)
                    {
                        deviceData.SyncDate = DateTime.Now;
                        _eventRepository.InsertDeviceData(deviceData);
                        if (callback != null)
                            callback(EnumSuccessNetwork.Success, message);
                    }
                    else
                    {
                        if (callback != null)
                            callback(EnumSuccessNetwork.Failed, message);
                    }
                });
            }
            else
            {
                _eventRepository.InsertDeviceData(deviceData);
                if (callback != null)
                    callback(EnumSuccessNetwork.Offline, "data_submitted_succesfully".Local());
            }
        }

        /// <summary>
        /// Does nothing for non-admins, not even invoking the callback. Online, it fetches from the
        /// server when no users are stored or CitizensChange is set; otherwise it reads the
        /// database.
        /// </summary>
        public void GetCitizens(Action<List<UserBaseline>> callbackUserList)
        {
            if (!_appSettings.IsAdmin)
                return;

            if (CanSyncData())
            {
                if (_eventRepository.GetAllUsersData().Count == 0 || _appSettings.CitizensChange)
                {
                    // The change flag is cleared before the request is made, and nothing here sets
                    // it back if the request fails.
                    Mvx.GetSingleton<IAppSettings>().CitizensChange = false;
                    GetUsersOnline(callbackUserList);
                }
                else
                {
                    RecoverUserBaseLineFromDatabase(callbackUserList);
                }
            }
            else
            {
                RecoverUserBaseLineFromDatabase(callbackUserList);
            }
        }

        /// <summary>
        /// Admin only, and user id 0 is ignored. Any exception, including the one
        /// Convert.ToBase64String throws for null bytes, is swallowed, so the caller gets no sign
        /// of failure.
        /// </summary>
        public void UpdateProfileImage(int userId, byte[] imageBytes)
        {
            if (!_appSettings.IsAdmin)
                return;

            if (userId == 0)
                return;

            try
            {
                var user = _eventRepository.GetUserBaseLine(userId);
                if (user != null)
                {
                    var image64 = Convert.ToBase64String(imageBytes);
                    user.Image = image64;
                    _eventRepository.InsertUserData(user);
                }
            }
            catch (Exception)
            {
            }
        }

        /// <summary>
        /// Returns the stored users as they are unless one of them reports IsCorrupted; an empty
        /// table passes this check and yields an empty list.
        /// </summary>
        private void RecoverUserBaseLineFromDatabase(Action<List<UserBaseline>> callbackUserList)
        {
            var userList = _eventRepository.GetAllUsersData();

            if (!userList.Any(x => x.IsCorrupted()))
            {
                callbackUserList(userList);
            }
            else
            {
                // When reachable, stored users are cleared with false and GetCitizens runs again,
                // which goes to the server if the stored count is then zero. When unreachable,
                // they are cleared with true and the callback gets whatever the repository then
                // holds.
                if (CanSyncData())
                {
                    _eventRepository.ClearUserBaseLine(false);
                    GetCitizens(callbackUserList);
                }
                else
                {
                    _eventRepository.ClearUserBaseLine(true);
                    callbackUserList(_eventRepository.GetAllUsersData());
                }
            }
        }

        /// <summary>
        /// The success flag is ignored; only a null user list counts as failure, and it falls back
        /// to the users already stored.
        /// </summary>
        private void GetUsersOnline(Action<List<UserBaseline>> callbackUserList)
        {
            var url = string.Format("{0}offline/index/getUsers", _appSettings.DomainUrl);
            _userService.GetUsersData(url, (success, usersData) =>
            {
                if (usersData == null)
                {
                    callbackUserList(_eventRepository.GetAllUsersData());
                    return;
                }
                // The image fetch is started first and runs on a background task, so the caller's
                // callback is invoked from that task, not from this completion.
                try
                {
                    //Query data from images(call second)
                    GetUserImages(usersData.Select(x => new ProfileImage
                    {
                        Id = x.Id,
                        ProfileImageModified = x.ProfileImageModified
                    }).ToList(), usersData, callbackUserList);
                    // Stores the fresh user list while the background image task may still be
                    // running; that task stores its own image-updated users separately. Any
                    // exception here is swallowed, and the callback may then never run.
                    _eventRepository.InsertUsersData(usersData);
                }
                catch (Exception)
                {
                }
            });
        }

        /// <summary>
        /// Asks the server for profile image dates and passes only entries with a non-null modified
        /// date on to GetUserImages; when there are none, the callback is not invoked.
        /// </summary>
        private void GetImages(List<UserBaseline> userList, Action<List<UserBaseline>> callback = null)
        {
            var url = string.Format("{0}offline/index/getUsersProfileImageDates", _appSettings.DomainUrl);
            _userService.GetProfileImageDates(url, (sucess, userProfileImages) =>
            {
                if (userProfileImages.Any(x => x.ProfileImageModified != null))
                {
                    var profileImageList = userProfileImages.Where(x => x.ProfileImageModified != null);
                    GetUserImages(profileImageList.ToList(), userList, callback);
                }
            });
        }

        private void GetUserImages(List<ProfileImage> profileImages, List<UserBaseline> userList, Action<List<UserBaseline>> callback = null)
        {
            System.Threading.Tasks.Task.Factory.StartNew(() =>
            {
                var userUpdate = new List<UserBaseline>();

                foreach (var profileImage in profileImages.Where(x => x != null).ToList())
                {
                    var user = userList.FirstOrDefault(x => x.Id == profileImage.Id);

                    if (user != null)
                    {
                        var appSettings = Mvx.GetSingleton<IAppSettings>();
                        ImageUtils.GetImage64(appSettings.DomainUrl + "images/profile/40X40/" + user.Id + ".jpg", (baseImage) =>
                        {
                            user.Image = baseImage;
                            // Only users whose image callback has run are collected for the later
                            // insert; failed fetches are only traced.
                            userUpdate.Add(user);
                        },
                        (error) =>
                        {
                            Mvx.Trace("{0} error to get GetImage64", error.Message);
                        });
                    }
                }

                // The callback receives the full user list once the loop has issued every image
                // request.
                if (callback != null)
                    callback(userList);

                try
                {
                    // Insert failures are reported to the insights service with an issue tag under
                    // AnalyticsEventNames.ISSUE rather than rethrown.
                    _eventRepository.InsertUsersData(userUpdate);
                }
                catch (Exception e)
                {
                    var extraInfo = new Dictionary<string, string>();
                    extraInfo.Add(AnalyticsEventNames.ISSUE, "#661");

                    Mvx.GetSingleton<IInsightsService>().ReportError(e, extraInfo);
                }
            });
        }

        /// <summary>
        /// Online, trees are requested only when a module name contains "decision_tree"; otherwise
        /// neither callback is called. Offline, the cached TreesXml is returned through the success
        /// callback.
        /// </summary>
        public void GetDecisionTree(Action<string> callback, Action<string> callbackError)
        {
            if (CanSyncData())
            {
                if (_appSettings.ModulesAvailable.Any(x => x.Contains("decision_tree")))
                {
                    var url = string.Format("{0}DecisionTree/DecisionTree/trees", _appSettings.DomainUrl);
                    _decisionTreeService.GetDecisionTree(url, callback, callbackError);
                }
            }
            else
            {
                callback(_appSettings.TreesXml);
            }
        }

        /// <summary>
        /// Maps the service's boolean to Success or Failed; a null callback makes this a no-op.
        /// </summary>
        private void RaiseCallBack(bool success, string messages, Action<EnumSuccessNetwork, string> callback)
        {
            if (callback != null)
            {
                if (success)
                {
                    callback(EnumSuccessNetwork.Success, messages);
                }
                else
                {
                    callback(EnumSuccessNetwork.Failed, messages);
                }
            }
        }

        /// <summary>
        /// Colour overload: the service's colour is passed through unchanged for both outcomes.
        /// </summary>
        private void RaiseCallBack(bool success, string messages, Action<EnumSuccessNetwork, string, MvxColor> callback, MvxColor color)
        {
            if (callback != null)
            {
                if (success)
                {
                    callback(EnumSuccessNetwork.Success, messages, color);
                }
                else
                {
                    callback(EnumSuccessNetwork.Failed, messages, color);
                }
            }
        }

        /// <summary>
        /// Online, the report becomes an issue filed through the GitLab service with fixed project
        /// and assignee ids. Only status 201 counts as sent, and the caller receives localized text
        /// rather than a status value. Offline, the report is stored and the same success text is
        /// returned.
        /// </summary>
        public void PostReport(LogReport logReport, Action<string> callback = null)
        {
            if (CanSyncData())
            {
                _gitLabService.PostIssue(new Issue
                {
                    Title = string.Format("Report log from {0}", _appSettings.UserName),
                    Description = _gitLabService.FormatDescription(logReport, Mvx.GetSingleton<IGeneralUtils>().GetDeviceInfo()),
                    ProjectId = 9,
                    UserAssign = 2,
                }, (code) =>
                {
                    if (code == 201)
                    {
                        if (callback != null)
                            callback("Report sended correctly".Local());
                    }
                    else
                    {
                        if (callback != null)
                            callback("Report dont send correctly".Local());
                    }
                });
            }
            else
            {
                _eventRepository.InsertLogReport(logReport);
                if (callback != null)
                    callback("Report sended correctly".Local());
            }
        }

		/// <summary>
		/// Online, the service's success flag and result are passed straight through. Offline, the
		/// message is flagged PendingToSync and updated in the repository, and the callback is told
		/// true with an empty string.
		/// </summary>
		public void MarkReadMessage(Message message, Action<bool, string> callback = null)
		{
			if (CanSyncData())
			{
				_messageService.MarkRead(_appSettings.DomainUrl, message, (success, result) =>
				{
					if (callback != null)
						callback(success, result);
				});
			}
			else
			{
				message.PendingToSync = true;
				_eventRepository.UpdateMessage(message);
				if (callback != null)
					callback(true, string.Empty);
			}
		}
	}
}
