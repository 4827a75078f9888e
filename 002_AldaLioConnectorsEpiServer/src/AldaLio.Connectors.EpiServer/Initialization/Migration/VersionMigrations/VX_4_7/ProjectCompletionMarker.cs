/*
 * Adds an IsCompleted flag to each project in AldaLio.Project. The store is first remapped to
 * ProjectId (Guid, indexed), IsCompleted (bool) and Json (string). Each project's JSON is then
 * scanned for translated items still in progress, and the flag is saved. A failing project is
 * logged, with its JSON when present, and skipped, while errors from opening or remapping the
 * store propagate to the caller.
 */
using System;
using System.Linq;
using EPiServer.Data.Dynamic;
using AldaLio.Connectors.Core;
using Newtonsoft.Json.Linq;

namespace AldaLio.Connectors.EpiServer.Initialization.Migration.VersionMigrations.VX_4_7
{
    internal class ProjectCompletionMarker
    {
        private const string ProjectStore = "AldaLio.Project";

        private static class ProjectBagKey
        {
            public const string ProjectId = "ProjectId";
            public const string Json = "Json";
            public const string IsCompleted = "IsCompleted";
        }

        private static class ProjectJsonValue
        {
            /// <summary>
            /// Status value for an item in progress; any other value counts as done.
            /// </summary>
            public const int ItemInProgress = 1;
        }

        public string MarkCompletedProjects()
        {
            using (var store = DynamicDataStoreFactory.Instance.GetStore(ProjectStore))
            {
                if (store == null)
                {
                    return "Project store does not exist. Skipping...";
                }

                // Remapping must come before loading so that the bags carry the IsCompleted
                // property that Save then persists.
                RemapStore(store);

                var projects = store.LoadAllAsPropertyBag().ToList();
                var updated = 0;
                var total = projects.Count;

                foreach (var project in projects)
                {
                    try
                    {
                        MarkProject(project);
                        store.Save(project);
                        updated += 1;
                    }
                    catch (Exception e)
                    {
                        object json;
                        var message = project.TryGetValue(ProjectBagKey.Json, out json)
                            ? $"Unable to update completion state for project:\n{json}"
                            : "Unable to update completion state for one of the projects.";

                        ConnectorContext.Log.Error(message, e);
                    }
                }

                return $"Updated completion status for {updated} out of {total} projects.";
            }
        }

        private static void RemapStore(DynamicDataStore store)
        {
            var projectTypes = new System.Collections.Generic.Dictionary<string, Type>
            {
                {ProjectBagKey.ProjectId, typeof(Guid)},
                {ProjectBagKey.IsCompleted, typeof(bool)},
                {ProjectBagKey.Json, typeof(string)}
            };

            var parameters = new StoreDefinitionParameters {IndexNames = {"ProjectId"}};

            store.StoreDefinition.Remap(projectTypes, parameters);
            store.StoreDefinition.CommitChanges();
            // Refresh makes this store instance use the committed definition before it loads and
            // saves.
            store.Refresh();
        }

        internal void MarkProject(PropertyBag project)
        {
            // Example: statuses [2, 1] contain 1, so IsCompleted becomes false, while a project
            // with no assignments or items has nothing in progress and gets true. A non-integer
            // status makes ToObject throw, and the caller logs that per project.
            var itemsNotCompleted = JObject.Parse((string) project[ProjectBagKey.Json])
                .SelectTokens("$.Assignments[*].TranslatedItems[*].Status")
                .Select(t => t.ToObject<int>())
                .Any(s => s == ProjectJsonValue.ItemInProgress);

            project[ProjectBagKey.IsCompleted] = !itemsNotCompleted;
        }
    }
}
