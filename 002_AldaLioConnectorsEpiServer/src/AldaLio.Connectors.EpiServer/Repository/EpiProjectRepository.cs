/*
 * Persists projects and temporary projects in two separate EPiServer dynamic data stores, each
 * looked up by project GUID. Temporary projects are saved as JSON DTOs and read back through
 * DeserializeJson, while projects are written through the entity's UpdateWith and listed by their
 * IsCompleted flag. Every public method opens the store it needs and disposes it before returning,
 * so results are fully built inside the using block.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using EPiServer.Data.Dynamic;
using AldaLio.Connectors.Core.Project;
using AldaLio.Connectors.Core.Repository;
using AldaLio.Connectors.EpiServer.Repository.Entities.Projects;
using AldaLio.Connectors.EpiServer.Repository.Entities.TemporaryProjects;

namespace AldaLio.Connectors.EpiServer.Repository
{
    internal class EpiProjectRepository : IProjectRepository
    {
        public void SaveTemporaryProject(ITemporaryProject temporaryProject)
        {
            using (var store = GetTemporaryProjectStore())
            {
                // An existing temporary project entity is updated in place, and a new one gets its
                // ProjectId here before the JSON is written.
                var entity = FindTemporaryProjectEntity(temporaryProject.Id, store) ?? new TemporaryProjectEntity {ProjectId = temporaryProject.Id};

                entity.UpdateJson(TemporaryProjectDto.FromTemporaryProject(temporaryProject));
                store.Save(entity);
            }
        }

        private static DynamicDataStore GetTemporaryProjectStore()
        {
            return DynamicDataStoreFactory.Instance.GetStore(typeof(TemporaryProjectEntity));
        }

        public List<ITemporaryProject> GetAllTemporaryProjects()
        {
            using (var store = GetTemporaryProjectStore())
            {
                // LoadAll returns every temporary project entity, and ToList finishes the mapping
                // before the store is disposed.
                return store.LoadAll<TemporaryProjectEntity>().Select(e => e.DeserializeJson().ToTemporaryProject()).ToList();
            }
        }

        public void RemoveTemporaryProject(Guid projectId)
        {
            using (var store = GetTemporaryProjectStore())
            {
                var entity = FindTemporaryProjectEntity(projectId, store);
                if (entity != null)
                {
                    // Removing an unknown project id does nothing.
                    store.Delete(entity);
                }
            }
        }

        private static TemporaryProjectEntity FindTemporaryProjectEntity(Guid projectId, DynamicDataStore store)
        {
            return store.Items<TemporaryProjectEntity>().FirstOrDefault(e => e.ProjectId == projectId);
        }

        public void SaveProject(IProject project)
        {
            using (var store = GetProjectStore())
            {
                // Unlike the temporary-project save, a new ProjectEntity gets its values only from
                // UpdateWith.
                var entity = FindProjectEntity(project.Id, store) ?? new ProjectEntity();

                entity.UpdateWith(project);
                store.Save(entity);
            }
        }

        private static DynamicDataStore GetProjectStore()
        {
            return DynamicDataStoreFactory.Instance.GetStore(typeof(ProjectEntity));
        }

        private static ProjectEntity FindProjectEntity(Guid projectId, DynamicDataStore store)
        {
            return store.Items<ProjectEntity>().FirstOrDefault(e => e.ProjectId == projectId);
        }

        private static IReadOnlyCollection<IProject> GetProjects(bool completed)
        {
            using (var store = GetProjectStore())
            {
                // The first ToList runs the IsCompleted filter against the store, so ToProject is
                // applied to the loaded entities in memory rather than inside the query.
                return store.Items<ProjectEntity>().Where(p => p.IsCompleted == completed).ToList().Select(e => e.ToProject()).ToList();
            }
        }

        public IReadOnlyCollection<IProject> GetProjectsInProgress()
        {
            return GetProjects(false);
        }

        public IReadOnlyCollection<IProject> GetCompletedProjects()
        {
            return GetProjects(true);
        }

        public IProject FindProject(Guid projectId)
        {
            using (var store = GetProjectStore())
            {
                var projectEntity = FindProjectEntity(projectId, store);

                // An absent project gives null; a found one is rebuilt from its JSON through
                // DeserializeJson, whereas GetProjects calls ToProject on the entity directly.
                return projectEntity?.DeserializeJson().ToProject();
            }
        }

        public ITemporaryProject FindTemporaryProject(Guid projectId)
        {
            using (var store = GetTemporaryProjectStore())
            {
                var projectEntity = FindTemporaryProjectEntity(projectId, store);

                return projectEntity?.DeserializeJson().ToTemporaryProject();
            }
        }
    }
}
