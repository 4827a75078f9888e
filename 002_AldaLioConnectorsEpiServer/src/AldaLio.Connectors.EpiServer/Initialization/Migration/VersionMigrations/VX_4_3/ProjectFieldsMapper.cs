/*
 * Splits a serialized project into two parts: a project without exported field descriptions and a
 * separate project-fields document. Items for that document come from the first assignment only,
 * and the descriptions are then stripped from the items of every assignment. Example: {Id:g,
 * Assignments:[{TranslatedItems:[{ContentReference:5, ExportedFieldDescriptions:[d]}]}]} yields a
 * Project without ExportedFieldDescriptions and ProjectFields {ProjectId:g,
 * Items:[{ContentReference:5, ExportedFieldDescriptions:[d]}]}.
 */
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace AldaLio.Connectors.EpiServer.Initialization.Migration.VersionMigrations.VX_4_3
{
    public class ExportedFieldsMapper
    {
        public MappedProject Map(string project)
        {
            var rootObject = JObject.Parse(project);

            var projectId = rootObject.Property("Id").Value;
            // If Id or Assignments is missing, Property returns null and the access throws;
            // callers catch this per project.
            var assignments = (JArray) rootObject.Property("Assignments").Value;

            // MapItemsFrom must run before the removal loop, because its objects keep references
            // to the description arrays, which still serialize after their properties are removed
            // from the project.
            var items = assignments.Count > 0
                ? MapItemsFrom((JObject) assignments[0])
                : new System.Collections.Generic.List<object>();
            var projectFields = new { ProjectId = projectId, Items = items };

            foreach (var assignment in assignments)
            {
                RemoveExportedFieldsFrom((JObject) assignment);
            }

            return new MappedProject
            {
                ProjectId = (string)projectId,
                Project = JsonConvert.SerializeObject(rootObject),
                ProjectFields = JsonConvert.SerializeObject(projectFields)
            };
        }

        /// <summary>
        /// Maps the items from one of the assignments.
        /// </summary>
        /// <param name="firstAssignment">The assignment to map items from.</param>
        /// <returns>A list of anonymous type objects containing the content reference and the exported fields
        /// description of each item.</returns>
        private static object MapItemsFrom(JObject firstAssignment)
        {
            var items = (JArray) firstAssignment.Property("TranslatedItems").Value;
            var itemReferenceAndExportedFields = new System.Collections.Generic.List<object>();
            foreach (var item in items)
            {
                var contentReference = ((JObject)item).Property("ContentReference").Value;
                var exportedFields =
                    (JArray)((JObject)item).Property("ExportedFieldDescriptions").Value;
                itemReferenceAndExportedFields.Add(new {ContentReference = contentReference, ExportedFieldDescriptions = exportedFields});
            }
            return itemReferenceAndExportedFields;
        }

        private static void RemoveExportedFieldsFrom(JObject assignment)
        {
            var items = (JArray) assignment.Property("TranslatedItems").Value;
            foreach (var item in items)
            {
                ((JObject)item).Property("ExportedFieldDescriptions").Remove();
            }
        }
    }

    /// <summary>
    /// Result carrier holding the project's id, the stripped project JSON and the new
    /// project-fields JSON.
    /// </summary>
    public class MappedProject
    {
        public string ProjectId { get; set; }
        public string Project { get; set; }
        public string ProjectFields { get; set; }
    }
}
