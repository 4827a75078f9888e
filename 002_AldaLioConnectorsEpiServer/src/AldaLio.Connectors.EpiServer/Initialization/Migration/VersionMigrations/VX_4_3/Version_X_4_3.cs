/*
 * Migration to 11.4.3 that moves exported field descriptions out of each project in
 * AldaLio.Project into a new entry in AldaLio.ProjectFields, creating that store with ProjectId
 * (Guid) and Json (string) if needed. ExportedFieldsMapper maps each project, then its stripped
 * JSON is saved back and its fields entry is saved. A project that fails any of these steps is
 * logged with its JSON and deleted. Failures outside the per-project step are logged as warnings
 * and reported as non-fatal.
 */
using System;
using System.Linq;
using EPiServer.Data.Dynamic;
using AldaLio.Connectors.Core;
using AldaLio.Connectors.Core.Migration;

namespace AldaLio.Connectors.EpiServer.Initialization.Migration.VersionMigrations.VX_4_3
{
    public class Version_X_4_3 : IVersionMigration
    {
        private const string ProjectIdPropertyKey = "ProjectId";
        private const string JsonPropertyKey = "Json";

        /// <summary>
        /// Evaluates to 11.4.3.
        /// </summary>
        public Version TargetVersion { get; } = new Version(int.Parse("11"), 4, 3);

        public string Run()
        {
            return MoveFieldsToProjectFieldsStore();
        }

        private static string MoveFieldsToProjectFieldsStore()
        {
            try
            {
                var mapper = new ExportedFieldsMapper();

                using (var projectStore = DynamicDataStoreFactory.Instance.GetStore("AldaLio.Project"))
                {
                    if (projectStore == null)
                    {
                        // With no project store there is nothing to move, and the project-fields
                        // store is not created.
                        return "Project migration has finished because no project was found in the database.";
                    }
                    var projects = projectStore.LoadAllAsPropertyBag().ToList();
                    var migrated = 0;
                    var total = projects.Count;
                    using (var projectFieldsStore = GetProjectFieldsStore())
                    {
                        foreach (var project in projects)
                        {
                            // The Json is read outside the inner try, so a failure here reaches
                            // the outer catch and stops the remaining projects.
                            var projectJson = GetJson(project);
                            try
                            {
                                var mappedProject = mapper.Map(projectJson);
                                var modifiedProject = mappedProject.Project;
                                var projectFields = mappedProject.ProjectFields;

                                // The project is saved before its fields entry; if the fields save
                                // then fails, the catch deletes the already-updated project, so no
                                // stripped project is kept without its fields.
                                project[JsonPropertyKey] = modifiedProject;
                                projectStore.Save(project);

                                // new Guid throws FormatException for a non-GUID id, which also
                                // sends the project to deletion.
                                var projectFieldsBag = CreateNewProjectFieldsBag(mappedProject.ProjectId, projectFields);
                                projectFieldsStore.Save(projectFieldsBag);
                                migrated += 1;
                            }
                            catch (Exception e)
                            {
                                ConnectorContext.Log.Error($"Project migration failed. This project will be deleted. \n Serialized project: \n {projectJson}", e);
                                try
                                {
                                    // If deletion also fails, the failure is logged and the loop
                                    // moves on, leaving that project in the store.
                                    projectStore.Delete(project.Id);
                                }
                                catch (Exception ex)
                                {
                                    ConnectorContext.Log.Error($"Project deletion failed. Please delete the project manually. Project Id: {project.Id}", ex);
                                }
                            }
                        }
                    }
                    // total counts every loaded project, while migrated counts only those whose
                    // two saves both succeeded; one failure among ten gives "Migrated 9 out of 10
                    // projects."
                    return $"Migrated {migrated} out of {total} projects.";
                }
            }
            catch (Exception e)
            {
                ConnectorContext.Log.Warning("Unable to update projects structure because of an error.", e);
                return "Unable to update projects structure because of a non-fatal error. The connector should work as expected.";
            }
        }

        private static string GetJson(PropertyBag propertyBag)
        {
            return (string)propertyBag[JsonPropertyKey];
        }

        private static PropertyBag CreateNewProjectFieldsBag(string projectId, string projectFields)
        {
            return new PropertyBag
            {
                [ProjectIdPropertyKey] = new Guid(projectId),
                [JsonPropertyKey] = projectFields
            };
        }

        /// <summary>
        /// The store name and both keys match what ProjectFieldsMigrator later reads.
        /// </summary>
        private static DynamicDataStore GetProjectFieldsStore()
        {
            var projectFieldsStore = DynamicDataStoreFactory.Instance.GetStore("AldaLio.ProjectFields");
            if (projectFieldsStore == null)
            {
                var projectTypes = new System.Collections.Generic.Dictionary<string, Type>
                {
                    {ProjectIdPropertyKey, typeof (Guid)},
                    {JsonPropertyKey, typeof (string)}
                };

                projectFieldsStore = DynamicDataStoreFactory.Instance.CreateStore("AldaLio.ProjectFields", projectTypes);
            }

            return projectFieldsStore;
        }
    }
}
