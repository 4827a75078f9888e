/*
 * Project-fields migration that removes every JSON object below the root, at any depth, whose
 * $type is the string notExported.
 */
using System.Linq;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace AldaLio.Connectors.EpiServer.Initialization.Migration.VersionMigrations.VX_4_6
{
    internal class RemoveNotExportedFields : IProjectFieldsMigration
    {
        public string Perform(string projectFields)
        {
            var root = JObject.Parse(projectFields);

            var notExportedFields = root
                .Descendants()
                .OfType<JObject>()
                .Where(f => f["$type"] != null && f["$type"].Value<string>() == "notExported")
                .ToList();

            foreach (var field in notExportedFields)
            {
                field.Remove();
            }

            return JsonConvert.SerializeObject(root);
        }
    }
}
