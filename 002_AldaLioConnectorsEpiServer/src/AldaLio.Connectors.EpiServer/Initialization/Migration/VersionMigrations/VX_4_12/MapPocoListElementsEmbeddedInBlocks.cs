/*
 * Project-fields migration that drops SerializedValue from every list-typed object at any depth,
 * including lists nested in blocks. It then tags each list element description that lacks a $type
 * with pocoElement.
 */
using AldaLio.Connectors.Core.Serialization;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace AldaLio.Connectors.EpiServer.Initialization.Migration.VersionMigrations.VX_4_12
{
    public class MapPocoListElementsEmbeddedInBlocks : IProjectFieldsMigration
    {
        public string Perform(string projectFields)
        {
            var root = (JObject)
                JsonPropertyRemover.RemoveFrom(projectFields, "$..*[?(@.$type == 'list')].SerializedValue");

            var exportedLists = root.SelectTokens("$..*[?(@.$type == 'list')].ListElementDescriptions[*]");

            foreach (JObject element in exportedLists)
            {
                if (element.Property("$type") == null)
                {
                    // AddFirst places $type as the first property, which is where Json.NET looks
                    // for type metadata by default.
                    element.AddFirst(new JProperty("$type", "pocoElement"));
                }
            }

            return JsonConvert.SerializeObject(root);
        }
    }
}
