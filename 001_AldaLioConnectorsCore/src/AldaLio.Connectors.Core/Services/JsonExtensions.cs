/*
 * Extension methods that serialize any value to compact JSON, optionally with camel-cased property
 * names, and deserialize a string with Json.NET defaults.
 */
using Newtonsoft.Json;
using Newtonsoft.Json.Serialization;

namespace AldaLio.Connectors.Core.Services
{
    static public class JsonExtensions
    {
        public static string JsonSerialize<T> (this T objectToSerialize, bool camelCase = false)
        {
            // Self-referencing objects are skipped at the repeated reference instead of making
            // serialization throw.
            var serializationSettings = new JsonSerializerSettings
            {
                ReferenceLoopHandling = ReferenceLoopHandling.Ignore
            };

            serializationSettings.ContractResolver = new DefaultContractResolver();

            if (camelCase)
            {
                serializationSettings.ContractResolver = new CamelCasePropertyNamesContractResolver();
            }

            return JsonConvert.SerializeObject(objectToSerialize, Formatting.None, serializationSettings);
        }

        public static T JsonDeserialize<T> (this string toDeserialize)
        {
            // Uses default settings, not the ones built in JsonSerialize.
            return JsonConvert.DeserializeObject<T>(toDeserialize);
        }
    }
}
