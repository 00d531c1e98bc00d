/*
 * Adapts Json.NET to RestSharp's ISerializer, so request bodies added with AddBody are written by
 * Json.NET instead of RestSharp's own serializer. Both constructors set the content type to JSON.
 * The parameterless one builds a serializer that ignores missing members and writes null and
 * default values.
 */
using System;
using System.IO;
using Newtonsoft.Json;
using RestSharp.Serializers;
using JsonSerializer = Newtonsoft.Json.JsonSerializer;

namespace ObvaTec.Shared.Utils
{
    public class RestSharpJsonNetSerializer : ISerializer
    {
        private readonly JsonSerializer _serializer;

        public RestSharpJsonNetSerializer()
        {
            ContentType = "application/json";
            _serializer = new JsonSerializer
            {
                MissingMemberHandling = MissingMemberHandling.Ignore,
                NullValueHandling = NullValueHandling.Include,
                DefaultValueHandling = DefaultValueHandling.Include
            };
        }

        public RestSharpJsonNetSerializer(JsonSerializer serializer)
        {
            ContentType = "application/json";
            _serializer = serializer;
        }

        /// <summary>
        /// Output is indented and uses double quotes; the string is read from the StringWriter
        /// inside the using blocks, after Serialize has written to it.
        /// </summary>
        public String Serialize(Object obj)
        {
            using (var stringWriter = new StringWriter())
            {
                using (var jsonTextWriter = new JsonTextWriter(stringWriter))
                {
                    jsonTextWriter.Formatting = Newtonsoft.Json.Formatting.Indented;
                    jsonTextWriter.QuoteChar = '"';

                    _serializer.Serialize(jsonTextWriter, obj);
                    var result = stringWriter.ToString();
                    return result;
                }
            }
        }

        /// <summary>
        /// Part of ISerializer; Serialize never reads DateFormat, RootElement or Namespace.
        /// </summary>
        public String DateFormat { get; set; }


        public String RootElement { get; set; }


        public String Namespace { get; set; }


        public String ContentType { get; set; }
    }
}
