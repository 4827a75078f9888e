/*
 * Updates every row of the "AldaLio.Project" store in place. Each project's JSON first has its
 * languages remapped using the stored settings, then has its error keys remapped, and is then
 * saved back. A project whose update throws is logged with its JSON and deleted rather than left
 * in the old shape. The result string reports how many projects succeeded out of the total.
 */
using System;
using System.Linq;
using EPiServer.Data.Dynamic;
using AldaLio.Connectors.Core;
using AldaLio.Connectors.Core.Migration;
using Newtonsoft.Json;

namespace AldaLio.Connectors.EpiServer.Initialization.Migration.VersionMigrations.V3_3_7
{
    public class Version_3_3_6_To_3_3_7 : IVersionMigration
    {
        private const string JsonPropertyKey = "Json";
        
        public Version TargetVersion { get; } = new Version(3, 3, 7);
        
        public string Run()
        {
            return RemapLanguagesAndErrorKeys();
        }
        
        private string RemapLanguagesAndErrorKeys()
        {
            var projectStore = DynamicDataStoreFactory.Instance.GetStore("AldaLio.Project");
            // ToList loads every row up front, so the saves and deletes inside the loop do not
            // affect the sequence being iterated.
            var projectBags = projectStore.LoadAllAsPropertyBag().ToList();
            // Settings are read once, outside the per-project try, so a missing settings row
            // aborts the whole migration instead of deleting projects.
            var settingsJson = GetSettingsJson();
            var totalProjects = projectBags.Count;
            var successfulProjectMigrations = 0;


            foreach (var projectBag in projectBags)
            {
                // Read before the try so the catch block can include the original JSON in the log.
                var projectJson = GetJson(projectBag);
                try
                {
                    UpdateProjectJson(projectBag, settingsJson, projectJson);
                    projectStore.Save(projectBag);
                    successfulProjectMigrations++;
                }
                catch (Exception e)
                {
                    ConnectorContext.Log.Error($"Error while migrating project to {TargetVersion}. Project JSON: {projectJson}.", e);
                    DeleteUnmigratedProject(projectStore, projectBag);
                }
            }
            return $"Migrated {successfulProjectMigrations} out of {totalProjects} projects to version {TargetVersion}.";
        }

        /// <summary>
        /// A failed delete is only logged, so the unconverted project stays in the store.
        /// </summary>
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

        private static void UpdateProjectJson(PropertyBag projectBag, string settingsJson, string projectJson)
        {
            // Each remapper parses and reserializes the JSON; the error-key pass runs on the
            // output of the language pass.
            projectJson = LanguageRemapper.RemapLanguages(projectJson, settingsJson);
            projectJson = ErrorMessageKeyRemapper.RemapKeys(projectJson);
            projectBag[JsonPropertyKey] = projectJson;
        }

        private static string GetJson(PropertyBag propertyBag)
        {
            return (string) propertyBag[JsonPropertyKey];
        }

        private static string GetSettingsJson()
        {
            var store = DynamicDataStoreFactory.Instance.GetStore("AldaLio.ConnectorSettings");
            var settingsBag = store.LoadAllAsPropertyBag().First();
            return GetJson(settingsBag);
        }
    }
}
