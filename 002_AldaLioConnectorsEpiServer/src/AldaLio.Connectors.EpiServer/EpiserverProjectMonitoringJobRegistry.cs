/*
 * Keeps the ids of projects that have a running monitoring job in the Episerver dynamic data
 * store, stored as JSON inside a single ProjectJobsEntity. Each write opens the store, loads the
 * first stored entity or a fresh empty one, deserializes the DTO, applies the change, serializes
 * it back and saves. When no entity exists yet, reads behave as an empty set and the first write
 * creates the entity.
 */
using System;
using System.Linq;
using EPiServer.Data.Dynamic;
using AldaLio.Connectors.Core.Project;
using AldaLio.Connectors.EpiServer.Repository.Entities.Projects;

namespace AldaLio.Connectors.EpiServer
{
    internal class EpiserverProjectMonitoringJobRegistry : IProjectMonitoringJobRegistry
    {
        public void Register(IProject project)
        {
            Write(projectJobsDto => projectJobsDto.MonitoredProjectIds.Add(project.Id));
        }

        public void Remove(IProject project)
        {
            Write(projectJobsDto => projectJobsDto.MonitoredProjectIds.Remove(project.Id));
        }

        public bool IsJobRunning(IProject project)
        {
            using (var store = GetStore())
            {
                // Nothing is written here, so when no entity exists this simply reports false.
                return GetProjectJobsEntity(store).DeserializeJson().MonitoredProjectIds.Contains(project.Id);
            }
        }

        public void Clear()
        {
            Write(projectJobsDto => projectJobsDto.MonitoredProjectIds.Clear());
        }

        private static void Write(Action<ProjectJobsDto> writeAction)
        {
            using (var store = GetStore())
            {
                var entity = GetProjectJobsEntity(store);

                var projectJobsDto = entity.DeserializeJson();
                writeAction(projectJobsDto);
                entity.UpdateJson(projectJobsDto);
                // Saving persists the entity. For a freshly created empty entity, this is where
                // the single record first appears in the store.
                store.Save(entity);
            }
        }

        private static DynamicDataStore GetStore() => DynamicDataStoreFactory.Instance.GetStore(typeof(ProjectJobsEntity));

        private static ProjectJobsEntity GetProjectJobsEntity(DynamicDataStore store)
        {
            var entities = store.LoadAll<ProjectJobsEntity>().ToList();
            if (entities.Any())
            {
                // Only the first stored entity is used; any further entities are ignored.
                return entities.First();
            }

            return EmptyProjectJobsEntity();
        }

        private static ProjectJobsEntity EmptyProjectJobsEntity()
        {
            var projectJobsEntity = new ProjectJobsEntity();
            projectJobsEntity.UpdateJson(new ProjectJobsDto());
            return projectJobsEntity;
        }
    }
}
