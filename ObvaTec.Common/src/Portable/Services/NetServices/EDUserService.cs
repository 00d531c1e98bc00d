/*
 * Fetches user baselines and profile image dates, each through an empty POST to the given url. The
 * baseline JSON is rewritten first, so the comma-separated numeric "what_citizen_can_do" string
 * becomes an array of code names. The two HandleResponse overloads are picked by the callback's
 * type, and they share the _client field. Each overload invokes its callback with (false, null) on
 * a non-200 status or a parse error.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Cirrious.CrossCore;
using ObvaTec.Common.Model.EarlyDetection;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace ObvaTec.Common.Portable.Services.NetServices
{
	public class EDUserService : ServiceBase, IEDUserService
	{
		private IRestClient _client;

		public void GetUsersData(string url, Action<bool, List<UserBaseline>> callback)
		{
			var request = BuildPostRequest("");
			_client = BuildClient(url);
			_client.ExecuteAsync(request, response => { HandleResponse(callback, response); });
		}
		void HandleResponse(Action<bool, List<UserBaseline>> callback, IRestResponse response)
		{
			Mvx.Trace("GetUsers Data Response: {0}", response.Content);
			if (response.StatusCode == 200)
			{
				List<UserBaseline> content;
				try
				{
					var jsonSettings = new JsonSerializerSettings { NullValueHandling = NullValueHandling.Ignore };
					// After the rewrite, entries whose IsNull() returns true are dropped.
					content =
                        JsonConvert.DeserializeObject<List<UserBaseline>>(
                            ChangeSpecsWhatCitizenCanDo(response.Content), jsonSettings)
                            .Where(x => !x.IsNull())
						.ToList();
				}
				catch (Exception ex)
				{
					Mvx.Trace(ex.Message);
					callback.Invoke(false, null);

					return;
				}
				callback.Invoke(true, content);
			}
			else
			{
				callback.Invoke(false, null);
			}
			_client = null;
		}

	    private string ChangeSpecsWhatCitizenCanDo(string content)
	    {
            // The content must be a JSON array. Otherwise JArray.Parse throws, and HandleResponse
            // reports failure.
            var j = JArray.Parse(content);
	        foreach (var j1 in j)
	        {
	            // The try covers each item separately. An item whose field is missing or not
	            // convertible keeps its original value, while the other items are still converted.
	            try
	            {
	                // Empty pieces are removed, so "1,,3" becomes ["1","3"].
	                var v = j1["what_citizen_can_do"].Value<string>().Split(new[] {','}, StringSplitOptions.RemoveEmptyEntries);
	                j1["what_citizen_can_do"] = JArray.Parse(Translate(v));
	            }
	            catch (Exception)
	            {
	            }
	        }
	        return j.ToString();
	    }

	    /// <summary>
	    /// Position n-1 holds the name for code n, so reordering this array changes every mapping.
	    /// </summary>
	    string[] WhatCanCitizenCanDoConsts = new[]
	    {
            "flowers", "bed_linens", "waste", "dish", "toilet_bath", "post", "nothing"
	    };
	    private string Translate(string[] oldValues)
	    {
	        var newList = new List<string>();

            // An empty list, or any "0" anywhere, maps to ["nothing"]. For example, "2,0" gives
            // ["nothing"].
            if (oldValues.Length == 0 || oldValues.Contains("0")) return "[\"nothing\"]";

	        foreach (var s in oldValues)
	        {
	            // Codes are 1-based: "1" becomes flowers and "3" becomes waste, while codes above
	            // 7 are skipped. A value that is not an integer throws, and that item is left
	            // unchanged.
	            var i = int.Parse(s) - 1;
	            if (i < WhatCanCitizenCanDoConsts.Length)
	                newList.Add(WhatCanCitizenCanDoConsts[i]);
	        }

	        // For example, ["1","3"] gives the text ["flowers","waste"]. If every code is skipped,
	        // as with "9", the result is [""], holding one empty string.
	        var cad = string.Format("[\"{0}\"]", string.Join("\",\"", newList));
	        return cad;
	    }

		public void GetProfileImageDates(string url, Action<bool, List<ProfileImage>> callback)
		{
			var request = BuildPostRequest("");
			_client = BuildClient(url);
			_client.ExecuteAsync(request, response => { HandleResponse(callback, response); });
		}

		void HandleResponse(Action<bool, List<ProfileImage>> callback, IRestResponse response)
		{
			Mvx.Trace("GetUserProfileImages Data Response: {0}", response.Content);
			if (response.StatusCode == 200)
			{
				List<ProfileImage> content;
				try
				{
					var jsonSettings = new JsonSerializerSettings { NullValueHandling = NullValueHandling.Ignore };
					// Profile images are deserialized as they arrive, with no rewrite.
					content = JsonConvert.DeserializeObject<List<ProfileImage>>(response.Content, jsonSettings);					
				}
				catch (Exception ex)
				{
					Mvx.Trace(ex.Message);
					callback.Invoke(false, null);

					return;
				}
				callback.Invoke(true, content);
			}
			else
			{
				callback.Invoke(false, null);
			}
			_client = null;
		}
	}
}
