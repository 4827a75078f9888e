/*
 * Builds a JSON HTTP request body from any object, using the same serializer settings that
 * HttpContentExtensions reads with.
 */
using System.IO;
using System.Net.Http;
using System.Net.Http.Headers;
using System.Runtime.Serialization;
using System.Runtime.Serialization.Json;

namespace AldaLio.Translation.Client {
    internal static class HttpContentHelpers {
        private static readonly DataContractJsonSerializerSettings SerializationSettings =
            new DataContractJsonSerializerSettings {
                UseSimpleDictionaryFormat = true,
                SerializeReadOnlyTypes = true,
                DateTimeFormat = new DateTimeFormat ("o")
            };

        public static HttpContent Create<T> (this T content) {
            var serializer = new DataContractJsonSerializer (typeof (T), SerializationSettings);
            Stream stream = new MemoryStream ();

            serializer.WriteObject (stream, content);
            // Rewinding is required because WriteObject leaves the position at the end;
            // StreamContent sends from the current position, so without it the body would be
            // empty.
            stream.Seek (0, SeekOrigin.Begin);

            // The MemoryStream is handed to StreamContent and is disposed together with that
            // content.
            return new StreamContent (stream) { Headers = { ContentType = new MediaTypeHeaderValue ("application/json") } };
        }
    }
}
