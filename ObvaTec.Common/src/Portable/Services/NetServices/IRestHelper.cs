/*
 * Builds REST clients and requests. A client is made once per base URL; requests are built here
 * for a resource and then handed to IRestClient.ExecuteAsync. The overloads choose a plain request
 * or a POST request with a different body form.
 */
using ObvaTec.Common.Model;

namespace ObvaTec.Common.Portable.Services.NetServices
{
    public interface IRestHelper
    {
        IRestClient BuildClient(string url);

        IRestRequest BuildRequest(string resource);

        IRestRequest BuildPostRequest(string resource);

        /// <summary>
        /// Upload overload: takes raw image bytes together with a file name and a MIME type.
        /// </summary>
        IRestRequest BuildPostRequest(string url, string filename, string mimetype, byte[] imageData);


        IRestRequest BuildPostRequest(MobileDataChangeSet param, string resource);

        IRestRequest BuildPostRequest(string resource, string rootElement);

        IRestRequest BuildPostRequest(string resource, string rootElement, object param);

        /// <summary>
        /// Takes the body as text that is already serialized, not as an object.
        /// </summary>
        IRestRequest BuildPostRequestJsonString(string resource, string rootElement, string param);
    }
}
