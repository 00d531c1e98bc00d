using RestSharp;

namespace ObvaTec.Shared.Utils
{
    /// <summary>
    /// Puts the signed-in session's cookies on a REST request before it is sent.
    /// </summary>
    public interface ICookieInserter
    {
        void Fixup(RestClient client, IRestRequest request);
    }
}
