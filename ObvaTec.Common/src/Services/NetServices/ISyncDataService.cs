/*
 * Syncs local data with the server. CanSyncData answers whether SyncData may run, and
 * GetDataNoSync lists the items that are still pending. Each Post method uploads one kind of
 * measurement or questionnaire and reports an EnumSuccessNetwork result with a message. Most
 * questionnaire posts also return an MvxColor for display. The remaining methods fetch citizens
 * and decision trees, upload a profile image, send a log report and mark a message as read.
 */
using System;
using System.Collections.Generic;
using ObvaTec.Common.Model;
using ObvaTec.Common.Model.EarlyDetection;
using Cirrious.CrossCore.UI;

namespace ObvaTec.Common.Services.NetServices
{
    public interface ISyncDataService
    {
        bool CanSyncData();

        void SyncData();

        List<ISyncModel> GetDataNoSync();

        void PostBMIData(BMIData bmiData, Action<EnumSuccessNetwork, string> callback);

        void PostChairData(ChairTestData chairData, Action<EnumSuccessNetwork, string, MvxColor> callback);

        /// <summary>
        /// One of three posts that take an extra Action besides the result callback; the other two
        /// are PostNutritionSchema and PostScaleData.
        /// </summary>
        void PostChangeSchemaData(ChangeSchemaData schemaData, Action<EnumSuccessNetwork, string, MvxColor> callback, Action extraAction);

        void PostDepressionData(PostDepressionSchemaData schemaData, Action<EnumSuccessNetwork, string, MvxColor> callback);

        void PostNutritionSchema(NutritionSchema schemaData, Action<EnumSuccessNetwork, string, MvxColor> callback, Action extraAction);

        void PostScaleData(PainScaleData painData, Action<EnumSuccessNetwork, string, MvxColor> callback, Action extraAction);

        void PostTobsData(TobsData tobsData, Action<EnumSuccessNetwork, string, MvxColor> callback);

        void PostEarlySigns(EarlySignsSchemaData signsData, Action<EnumSuccessNetwork, string, MvxColor> callback);

        void PostFallRegistration(FallRegistration fallRegistration, Action<EnumSuccessNetwork, string, MvxColor> callback);

        /// <summary>
        /// The COPD and pregnancy posts report only a result and a message, with no colour.
        /// </summary>
        void PostMeasure(COPDRecord copdRecord, Action<EnumSuccessNetwork, string> callback);

        void PostPregnant(PregnantRecord pregnantRecord, Action<EnumSuccessNetwork, string> callback);

        /// <summary>
        /// Takes an array here or a single DeviceData below, matching the two
        /// IDeviceDataService.RecordDeviceData overloads.
        /// </summary>
        void PostBT(DeviceData[] deviceData, Action<EnumSuccessNetwork, string> callback);

        void PostBT(DeviceData deviceData, Action<EnumSuccessNetwork, string> callback);

        void GetCitizens(Action<List<UserBaseline>> callbackUserList);

        /// <summary>
        /// Has no callback, so the caller gets no result from this upload.
        /// </summary>
        void UpdateProfileImage(int userId, byte[] imageBytes);

        /// <summary>
        /// Same callbacks as IDecisionTreeService.GetDecisionTree, but without a URL parameter.
        /// </summary>
        void GetDecisionTree(Action<string> callback, Action<string> callbackError);

        void PostReport(LogReport logReport, Action<string> callback);

        void MarkReadMessage(Message message, Action<bool, string> callback = null);
    }
}
