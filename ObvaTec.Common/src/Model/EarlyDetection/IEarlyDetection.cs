/*
 * Declares early-detection results as message texts, with triage results adding a colour.
 */
namespace ObvaTec.Common.Model.EarlyDetection
{
    public interface IEarlyDetection
    {
        string[] Messages { get; set; }
    }

    public interface ITriageResult : IEarlyDetection
    {
        string Color { get; set; }
    }
}
