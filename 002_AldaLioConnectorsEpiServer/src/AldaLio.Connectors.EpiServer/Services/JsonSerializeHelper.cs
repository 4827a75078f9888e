using EPiServer.Framework.Blobs;
using Newtonsoft.Json;
using Newtonsoft.Json.Serialization;

namespace AldaLio.Connectors.EpiServer.Services
{
    public static class JsonExtensions
    {
        /// <summary>
        /// Method that turns any .NET object an it subobjects into a sringified JSON object.
        /// Depending on settings the object will quit sub-serilizing on circular dependencies and 
        /// output camel case object properties.
        /// </summary>
        /// <param name="camelCase">Should object property names be output as camelCase? Default is false. Informs the client side what value it should access.</param>
        public static string JsonSerialize<T>(this T objectToSerialize, bool camelCase = false)
        {
            // Reference loops are skipped instead of throwing, so objects with back-references
            // come out partly serialized.
            var serializerSettings = new JsonSerializerSettings
            {
                ReferenceLoopHandling = ReferenceLoopHandling.Ignore,
                ContractResolver = new DefaultContractResolver()
            };

            if (camelCase)
            {
                // This replaces the default resolver, so PageTypeId becomes pageTypeId.
                serializerSettings.ContractResolver = new CamelCasePropertyNamesContractResolver();
            }

            return JsonConvert.SerializeObject(objectToSerialize, Newtonsoft.Json.Formatting.None, serializerSettings);
        }
    }
}
