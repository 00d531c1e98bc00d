/*
 * A request being assembled: parameters, body and headers are added to it, and PayLoad returns its
 * payload as a string.
 */
namespace ObvaTec.Common.Portable.Services.NetServices
{
    public interface IRestRequest
    {
        void AddParameter(string key, object value);

        void AddBody(object value);

        void AddHeader(string key, string value);

        string PayLoad();
    }
}
