/*
 * Json.NET converter that writes DateTime values as "yyyy-MM-dd HH:mm:ss" text in the invariant
 * culture, dropping fractions of a second and any time zone information, and reads them back with
 * DateTime.Parse.
 */
using Newtonsoft.Json;
using System;
using System.Globalization;

namespace ObvaTec.Shared.Utils
{
    //Used serializaing DateTime objects to server by NewtonsoftSerializer
    public class SimpleDateJsonConverter : JsonConverter
    {
        private const string DateTimeFormat= "yyyy-MM-dd HH:mm:ss";

        public override void WriteJson(JsonWriter writer, object value, JsonSerializer serializer)
        {
            var format = ((DateTime)value).ToString(DateTimeFormat, CultureInfo.InvariantCulture);
            writer.WriteValue(format);
        }

        public override object ReadJson(JsonReader reader, Type objectType, object existingValue, JsonSerializer serializer)
        {
            // DateTime.Parse interprets the text using the current thread culture.
            return DateTime.Parse(reader.Value.ToString());
        }

        public override bool CanConvert(Type objectType)
        {
            // Matches DateTime exactly; a DateTime? property has a different type and is not
            // handled by this converter.
            return objectType == typeof(DateTime);
        }
    }
}
