/*
 * Gives the network services static helpers that resolve IRestHelper from Mvx on each call and
 * delegate to it for clients and requests. GetCodeResponse picks a localized fallback message when
 * the server sends none.
 */
using System.Net.Http;
using Cirrious.CrossCore;
using ObvaTec.Common.Model;

namespace ObvaTec.Common.Portable.Services.NetServices
{
	public class ServiceBase
	{
		static protected IRestClient BuildClient(string url)
		{
			var helper = Mvx.Resolve<IRestHelper>();
			return helper.BuildClient(url);
		}

		static protected IRestRequest BuildRequest(string resource)
		{
			var helper = Mvx.Resolve<IRestHelper>();
			return helper.BuildRequest(resource);
		}

	    static protected IRestRequest BuildPostRequest(string resource)
		{
			var helper = Mvx.Resolve<IRestHelper>();
			return helper.BuildPostRequest(resource);
		}

	    static protected IRestRequest BuildPostRequest(MobileDataChangeSet param, string resource)
	    {
            var helper = Mvx.Resolve<IRestHelper>();
            return helper.BuildPostRequest(param, resource);
        }

		static protected IRestRequest BuildPostRequest(string resource, string rootElement)
		{
			var helper = Mvx.Resolve<IRestHelper>();
			return helper.BuildPostRequest(resource, rootElement);
		}

		static protected IRestRequest BuildPostRequest(string resource, string rootElement, object param)
		{
			var helper = Mvx.Resolve<IRestHelper>();
			return helper.BuildPostRequest(resource, rootElement, param);
		}

		/// <summary>
		/// Posts an object as JSON; a string is taken as JSON that is already serialized.
		/// </summary>
		static protected IRestRequest BuildPostRequest(object data, string urlresource)
		{
			var helper = Mvx.Resolve<IRestHelper>();
			// Overload resolution matters here. A call whose first argument is typed as string
			// binds to the (resource, rootElement) overload instead, so the string branch runs
			// only when the data is statically typed as object. A null data value takes the object
			// branch.
			var json = data as string;
			return json != null ? helper.BuildPostRequestJsonString(urlresource, "", json) : helper.BuildPostRequest(urlresource, "", data);
		}

		static protected IRestRequest BuildPostRequest(string url, string filename, string mimetype, byte[] imageData)
		{
			var helper = Mvx.Resolve<IRestHelper>();
			return helper.BuildPostRequest(url, filename, mimetype, imageData);
		}
		static protected string GetCodeResponse(int statusCode, string message = "")
		{
			// For example, (500, "") gives the internal_server_error_500 text and (404, null)
			// gives data_submitted_not_succesfully, while any non-blank message such as "Oops" is
			// returned unchanged.
			if (string.IsNullOrWhiteSpace(message))
			{
				if (statusCode == 500)
				{
					return ObvaTec.Common.Services.LanguageExtensions.Local("internal_server_error_500");
				}
				else
				{
					return ObvaTec.Common.Services.LanguageExtensions.Local("data_submitted_not_succesfully");
				}
			}
			return message;
		}
	}
}
