/*
 * Applies a chain of IProjectFieldsMigration transforms to the Json text of each entry in the
 * AldaLio.ProjectFields store and saves each result back, reporting the outcome as a status
 * message instead of throwing. A missing store counts as nothing to migrate. Migrations run in the
 * order passed, and each one receives the previous one's output.
 */
using System;
using System.Linq;
using EPiServer.Data.Dynamic;
using AldaLio.Connectors.Core;
using Newtonsoft.Json.Linq;

namespace AldaLio.Connectors.EpiServer.Initialization.Migration
{
    public class ProjectFieldsMigrator
    {
        private const string JsonPropertyKey = "Json";

        public string Do(params IProjectFieldsMigration[] projectFieldMigrations)
        {
            try
            {
                var store = DynamicDataStoreFactory.Instance.GetStore("AldaLio.ProjectFields");
                if (store == null)
                {
                    return "Project fields store does not exist. Skipping...";
                }
                using (store)
                {
                    var projectFieldEntities = store.LoadAllAsPropertyBag().ToList();
                    var migrated = 0;
                    var total = projectFieldEntities.Count;

                    foreach (var propertyBag in projectFieldEntities)
                    {
                        var json = GetJson(propertyBag);
                        // projectId is the whole JProperty (null if absent) and is used only in
                        // messages; a parse failure here is outside the inner try, so it reaches
                        // the outer catch.
                        var projectId = JObject.Parse(json).Property("ProjectId");

                        try
                        {
                            // With no migrations Aggregate returns the input unchanged, and the
                            // entry is still saved.
                            var migratedJson = projectFieldMigrations.Aggregate(json,
                                (current, action) => action.Perform(current));
                            propertyBag[JsonPropertyKey] = migratedJson;
                            store.Save(propertyBag);
                            migrated += 1;
                        }
                        catch (Exception e)
                        {
                            ConnectorContext.Log.Warning($"Unable to migrate fields for project {projectId}.", e);
                            // The first failing entry ends the whole run: entries already saved
                            // stay migrated and later ones are left untouched.
                            return $"Unable to migrate fields for project {projectId}. Project could be corrupted.";
                        }
                    }
                    return $"Migrated {migrated} out of {total} project fields.";
                }
            }
            catch (Exception e)
            {
                ConnectorContext.Log.Warning("Unable to migrate fields.", e);
                return "Unable to migrate fields.";
            }
        }

        private static string GetJson(PropertyBag propertyBag)
        {
            return (string)propertyBag[JsonPropertyKey];
        }
    }
}
