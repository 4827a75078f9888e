/*
 * Project-fields migration that drops SerializedValue from every exported field description of
 * every item. It then gives each list element description under list-typed fields a $type of
 * pocoElement when it has none. Unlike the embedded-blocks variant, its paths reach only fields
 * directly under Items.
 */
using AldaLio.Connectors.Core.Serialization;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace AldaLio.Connectors.EpiServer.Initialization.Migration.VersionMigrations.VX_4_6
{
    public class MapPocoListElements : IProjectFieldsMigration
    {
        public string Perform(string projectFields)
        {
            var root = (JObject)
                JsonPropertyRemover.RemoveFrom(projectFields, "Items[*].ExportedFieldDescriptions[*].SerializedValue");

            var exportedListsInItems = root
                .SelectTokens("Items[*].ExportedFieldDescriptions[?(@.$type == 'list')].ListElementDescriptions[*]");

            foreach (JObject element in exportedListsInItems)
            {
                if (element.Property("$type") == null)
                {
                    // Elements that already carry a $type keep it.
                    element.AddFirst(new JProperty("$type", "pocoElement"));
                }
            }

            return JsonConvert.SerializeObject(root);
        }
    }
}
