/*
 * Persists project field data in the EPiServer dynamic data store, one entity holding JSON per
 * project id. SaveProjectFields updates the matching entity or creates one, and FindProjectFields
 * reads it back; each call opens and disposes its own store.
 */
using System;
using System.Linq;
using EPiServer.Data.Dynamic;
using AldaLio.Connectors.Core.Project;
using AldaLio.Connectors.Core.Repository;
using AldaLio.Connectors.EpiServer.Repository.Entities.Projects;

namespace AldaLio.Connectors.EpiServer.Repository
{
    public class EpiProjectFieldsRepository : IProjectFieldsRepository
    {
        public void SaveProjectFields(ProjectFields projectFields)
        {
            using (var store = GetProjectFieldsStore())
            {
                // Reusing the entity found by ProjectId keeps a single record per project across
                // saves.
                var entity = FindProjectFieldsEntity(projectFields.ProjectId, store) ?? new ProjectFieldsEntity {ProjectId = projectFields.ProjectId};

                entity.UpdateJson(ProjectFieldsDto.FromProjectFields(projectFields));
                store.Save(entity);
            }
        }

        public ProjectFields FindProjectFields(Guid projectId)
        {
            using (var store = GetProjectFieldsStore())
            {
                // Gives null when no entity has this project id or when its JSON deserializes to
                // null.
                var projectFieldsEntity = store.Items<ProjectFieldsEntity>().FirstOrDefault(item => item.ProjectId == projectId)?.DeserializeJson();

                return projectFieldsEntity?.ToProjectFields();
            }
        }

        private static DynamicDataStore GetProjectFieldsStore()
        {
            return DynamicDataStoreFactory.Instance.GetStore(typeof(ProjectFieldsEntity));
        }

        private static ProjectFieldsEntity FindProjectFieldsEntity(Guid projectId, DynamicDataStore store)
        {
            return store.Items<ProjectFieldsEntity>().FirstOrDefault(e => e.ProjectId == projectId);
        }
    }
}
