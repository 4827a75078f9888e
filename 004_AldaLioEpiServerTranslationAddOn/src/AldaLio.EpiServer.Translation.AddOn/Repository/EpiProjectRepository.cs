/*
 * Stores projects and temporary projects in two separate dynamic data stores. Each record holds a
 * serialized DTO plus a ProjectId used to find it. The save methods find a record by id or create
 * one with ProjectId set, then replace its JSON and save. The load-all methods deserialize every
 * record in a store, the find methods return null when no id matches, and removing an unknown id
 * does nothing.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using EPiServer.Data.Dynamic;
using AldaLio.Connectors.Core;
using AldaLio.Connectors.Core.Project;
using AldaLio.Connectors.Core.Repository;
using AldaLio.EpiServer.Translation.AddOn.Repository.Entities;
using AldaLio.EpiServer.Translation.AddOn.Repository.Entities.Projects;
using AldaLio.EpiServer.Translation.AddOn.Repository.Entities.TemporaryProjects;

namespace AldaLio.EpiServer.Translation.AddOn.Repository
{
    public class EpiProjectRepository : IProjectRepository
    {
        public void SaveTemporaryProject(TemporaryProject temporaryProject)
        {
            var store = GetTemporaryProjectStore();

            // ProjectId is set only on creation. An existing record already matches
            // temporaryProject.Id because it was found by that id.
            TemporaryProjectEntity entity = FindTemporaryProjectEntity(temporaryProject.Id, store) ?? new TemporaryProjectEntity { ProjectId = temporaryProject.Id };
            entity.UpdateJson(TemporaryProjectDto.FromTemporaryProject(temporaryProject));
            store.Save(entity);
        }

        private static DynamicDataStore GetTemporaryProjectStore()
        {
            return DynamicDataStoreFactory.Instance.GetStore(typeof(TemporaryProjectEntity));
        }

        public List<TemporaryProject> GetAllTemporaryProjects()
        {
            return GetTemporaryProjectStore()
                .LoadAll<TemporaryProjectEntity>()
                .Select(e => e.DeserializeJson().ToTemporaryProject())
                .ToList();
        }

        public void RemoveTemporaryProject(Guid projectId)
        {
            var store = GetTemporaryProjectStore();

            var entity = FindTemporaryProjectEntity(projectId, store);
            if (entity != null)
            {
                store.Delete(entity);
            }
        }

        private static TemporaryProjectEntity FindTemporaryProjectEntity(Guid projectId, DynamicDataStore store)
        {
            // ProjectId is the indexed property on TemporaryProjectEntity. With duplicate ids, the
            // first record the store yields is returned.
            return store.Items<TemporaryProjectEntity>().FirstOrDefault(e => e.ProjectId == projectId);
        }

        public void SaveProject(Project project)
        {
            var store = GetProjectStore();

            // Same find-or-create pattern as SaveTemporaryProject, applied to the regular project
            // store.
            ProjectEntity entity = FindProjectEntity(project.Id, store) ?? new ProjectEntity { ProjectId = project.Id };
            entity.UpdateJson(ProjectDto.FromProject(project));
            store.Save(entity);
        }

        private static DynamicDataStore GetProjectStore()
        {
            return DynamicDataStoreFactory.Instance.GetStore(typeof(ProjectEntity));
        }

        private static ProjectEntity FindProjectEntity(Guid projectId, DynamicDataStore store)
        {
            return store.Items<ProjectEntity>().FirstOrDefault(e => e.ProjectId == projectId);
        }

        public List<Project> GetAllProjects()
        {
            return GetProjectStore()
                .LoadAll<ProjectEntity>()
                .Select(e => e.DeserializeJson().ToProject())
                .ToList();
        }

        public Project FindProject(Guid projectId)
        {
            // When no record matches, the null-conditional operator returns null without
            // deserializing anything.
            return FindProjectEntity(projectId, GetProjectStore())?.DeserializeJson().ToProject();
        }

        public TemporaryProject FindTemporaryProject(Guid projectId)
        {
            // Returns null for an unknown id. A found record goes through the same lossy
            // ToTemporaryProject conversion as GetAllTemporaryProjects.
            return FindTemporaryProjectEntity(projectId, GetTemporaryProjectStore())?.DeserializeJson().ToTemporaryProject();
        }
    }
}
