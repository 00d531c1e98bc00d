/*
 * Checks whether a string holds a JSON object or array. After trimming, the string must start and
 * end with matching braces or brackets and must then parse with JToken.Parse; any parse failure is
 * traced and yields false.
 */
using System;
using Cirrious.CrossCore;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace ObvaTec.Common.Utils
{
    public static class ExtensionMethodsJson
    {
        public static bool IsValidJson<T>(this string strInput)
        {
            // A null input throws here, outside the try block.
            strInput = strInput.Trim();
            // A bare scalar such as "42" is rejected before parsing, and "{x}" passes this check
            // but then fails JToken.Parse.
            if ((strInput.StartsWith("{") && strInput.EndsWith("}")) || //For object
                (strInput.StartsWith("[") && strInput.EndsWith("]"))) //For array
            {
                try
                {
                    JToken.Parse(strInput);
                    return true;
                }
                catch (JsonReaderException jex)
                {
                    //Exception in parsing json
                    Mvx.Trace(jex.Message);
                    return false;
                }
                catch (Exception ex) //some other exception
                {
                    Mvx.Trace(ex.ToString());
                    return false;
                }
            }
            else
            {
                return false;
            }
        }
    }
}
