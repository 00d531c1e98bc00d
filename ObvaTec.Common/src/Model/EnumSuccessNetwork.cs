/*
 * Outcome of a network call: success, failure, or no connection.
 */
namespace ObvaTec.Common.Model
{
    public enum EnumSuccessNetwork
    {
        Success,
        Failed,
        Offline
    }
}
