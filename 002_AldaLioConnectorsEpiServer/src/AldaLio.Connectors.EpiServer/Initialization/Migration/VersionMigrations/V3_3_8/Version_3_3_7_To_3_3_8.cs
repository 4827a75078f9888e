/*
 * Removes redundant properties from every row of the "AldaLio.Project" store in place. Each
 * project JSON is passed through V3_3_8_PropertiesRemover, serialized back, and saved. A project
 * whose update throws is logged with its JSON and deleted. The returned string reports successes
 * out of the total.
 */
using System;
using System.Linq;
using EPiServer.Data.Dynamic;
using AldaLio.Connectors.Core;
using AldaLio.Connectors.Core.Migration;
using Newtonsoft.Json;

namespace AldaLio.Connectors.EpiServer.Initialization.Migration.VersionMigrations.V3_3_8
{
    public class Version_3_3_7_To_3_3_8 : IVersionMigration
    {
        private const string JsonPropertyKey = "Json";
        
        public Version TargetVersion { get; } = new Version(3, 3, 8);
        
        public string Run()
        {
            return RemoveRedundantProperties();
        }
        
        private string RemoveRedundantProperties()
        {
            var projectStore = DynamicDataStoreFactory.Instance.GetStore("AldaLio.Project");
            // ToList loads every row before the loop starts, so saving or deleting rows does not
            // change what is iterated.
            var projectBags = projectStore.LoadAllAsPropertyBag().ToList();
            var totalProjects = projectBags.Count;
            var successfulProjectMigrations = 0;

            foreach (var projectBag in projectBags)
            {
                // Read outside the try so the catch block can log the unchanged JSON.
                var projectJson = GetJson(projectBag);
                try
                {
                    UpdateProjectJson(projectBag, projectJson);
                    projectStore.Save(projectBag);
                    successfulProjectMigrations++;
                }
                catch (Exception e)
                {
                    ConnectorContext.Log.Error($"Error while migrating project to {TargetVersion}. Project JSON: {projectJson}.", e);
                    // A project that fails is removed so no project is left in the pre-3.3.8
                    // shape; if the delete also fails, that is only logged.
                    DeleteUnmigratedProject(projectStore, projectBag);
                }
            }
            return $"Migrated {successfulProjectMigrations} out of {totalProjects} projects to version {TargetVersion}.";
        }
        
        private static void DeleteUnmigratedProject(DynamicDataStore projectStore, PropertyBag projectBag)
        {
            try
            {
                projectStore.Delete(projectBag);
            }
            catch (Exception e)
            {
                ConnectorContext.Log.Error("Unable to delete unsuccessfully migrated project. This can cause further errors in the connector.", e);
            }
        }

        private static void UpdateProjectJson(PropertyBag projectBag, string projectJson)
        {
            var newProjectJson = V3_3_8_PropertiesRemover.RemoveFrom(projectJson);
            // The remover returns a dynamic object, so it is serialized back into the string the
            // "Json" column holds.
            projectBag[JsonPropertyKey] = JsonConvert.SerializeObject(newProjectJson);
        }
        
        private static string GetJson(PropertyBag propertyBag)
        {
            return (string) propertyBag[JsonPropertyKey];
        }
    }
}
