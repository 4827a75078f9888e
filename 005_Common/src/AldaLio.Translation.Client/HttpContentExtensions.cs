/*
 * Reads an HTTP response body as JSON into a T with DataContractJsonSerializer. The stream is
 * disposed once the object is read.
 */
using System.IO;
using System.Net.Http;
using System.Runtime.Serialization;
using System.Runtime.Serialization.Json;
using System.Threading.Tasks;

namespace AldaLio.Translation.Client {
    internal static class HttpContentExtensions {
        /// <summary>
        /// With the simple dictionary format, dictionaries are JSON objects such as {"k":"v"}.
        /// Dates use the round-trip "o" format. These match the settings HttpContentHelpers writes
        /// with.
        /// </summary>
        private static readonly DataContractJsonSerializerSettings SerializationSettings =
            new DataContractJsonSerializerSettings {
                UseSimpleDictionaryFormat = true,
                SerializeReadOnlyTypes = true,
                DateTimeFormat = new DateTimeFormat ("o")
            };

        public static async Task<T> ReadAsAsync<T> (this HttpContent content) {
            using (Stream stream = await content.ReadAsStreamAsync ().ConfigureAwait (false)) {
                var serializer = new DataContractJsonSerializer (typeof (T), SerializationSettings);
                return (T) serializer.ReadObject (stream);
            }
        }
    }
}
