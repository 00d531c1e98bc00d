/*
 * Identifies every module the app can open, from settings and calendar to measurements,
 * questionnaires, video calls and fall registration. Each member has an explicit value, from 0 to
 * 32 with no gaps, so stored or transmitted integers stay valid if the members are reordered.
 */
namespace ObvaTec.Common.Services.Modules
{
    public enum CareModuleType
    {
        Settings = 0,
        Calendar = 1,
        Message = 2,
        Citizens = 3,
        Measurement = 4,
        MobileWebHome = 5,
        Audio = 6,
        /// <summary>
        /// Unknown sits at 7 rather than 0, so a default CareModuleType value is Settings, not
        /// Unknown.
        /// </summary>
        Unknown = 7,
        BloodPressure = 8,
        Weight = 9,
        BloodSugar = 10,
        HeartOxygen = 11,
        Spirometer = 12,
        DecisionTree = 13,
        NutriEvalutation = 14,
        DepressionScale = 15,
        StoleGangTest = 16,
        BMI = 17,
        PainScale = 18,
        Takeprofilephoto = 19,
        MainParameter = 20,
        ChangeSchema = 21,
        HoldWheel = 22,
        Help = 23,
        MyActivities = 24,
        Results = 25,
        PregnantMeasure = 26,
        CustomMeasurement = 27,
        EarlySigns = 28,
        VideoUsers = 29,
        FallRegistration = 30,
        VideoCallCenter = 31,
        AddMyCalendar = 32
    }
}
