/*
 * Serializes any object to compact JSON, skipping reference loops instead of throwing, with
 * camelCase property names when asked.
 */
using Newtonsoft.Json;
using Newtonsoft.Json.Serialization;

namespace AldaLio.EpiServer.Translation.AddOn.Services
{
    public static class JsonExtensions
    {
        public static string JsonSerialize<T>(this T objectToSerialize, bool camelCase = false)
        {
            var jsonSerializerSettings = new JsonSerializerSettings()
            {
                ReferenceLoopHandling = ReferenceLoopHandling.Ignore,
                ContractResolver = new DefaultContractResolver()
            };

            // Without camelCase, names stay as declared, e.g. "ProjectNamePrefix"; with it the key
            // becomes "projectNamePrefix".
            if (camelCase)
                jsonSerializerSettings.ContractResolver = new CamelCasePropertyNamesContractResolver();

            return JsonConvert.SerializeObject(objectToSerialize, Formatting.None, jsonSerializerSettings);
        }
    }
}
