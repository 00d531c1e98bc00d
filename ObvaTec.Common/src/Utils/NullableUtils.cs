/*
 * Turns strings and JSON tokens into values or null, so empty, missing, malformed or out-of-range
 * input yields null rather than an exception.
 */
using System;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace ObvaTec.Common.Utils
{
    /// <summary>
    /// Null-tolerant parsing helpers: they return null instead of throwing on empty, missing or invalid input.
    /// </summary>
    public static class NullableUtils
    {
        public static int? ParseUInt(string value)
        {
            uint result;
            // Parsing as uint rejects negatives, so "-1" gives null; the int.MaxValue cap also
            // turns "3000000000", which is valid as uint, into null.
            return uint.TryParse(value, out result) && result <= int.MaxValue ? (int?)result : null;
        }

        public static JToken TrySelectToken(JToken token, string path)
        {
            try
            {
                return token?.SelectToken(path);
            }
            catch (JsonException)
            {
                return null;
            }
        }

        public static string TryToString(this object value)
        {
            return value?.ToString();
        }

        public static T? TryValue<T>(this JToken token) where T : struct
        {
            // A JSON null token becomes null here instead of reaching Value<T>.
            if (token == null || token.Type == JTokenType.Null)
                return null;
            try
            {
                // Only format, cast and overflow failures map to null; any other exception still
                // propagates.
                return token.Value<T>();
            }
            catch (Exception e) when (e is FormatException || e is InvalidCastException || e is OverflowException)
            {
                return null;
            }
        }
    }
}
