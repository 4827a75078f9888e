/*
 * Dynamic data store row for one project in store "AldaLio.Project". The full project is kept as
 * ProjectDto JSON. ProjectId and IsCompleted are also copied into their own columns, with
 * ProjectId indexed. UpdateWith sets both columns and the JSON together, so they stay consistent.
 */
using System;
using EPiServer.Data;
using EPiServer.Data.Dynamic;
using AldaLio.Connectors.Core.Project;
using AldaLio.Connectors.EpiServer.Repository.Entities.Settings;

namespace AldaLio.Connectors.EpiServer.Repository.Entities.Projects
{
    [EPiServerDataStore(AutomaticallyCreateStore = true, AutomaticallyRemapStore = true, StoreName = "AldaLio.Project")]
    public class ProjectEntity : JsonEntity<ProjectDto>
    {
        [EPiServerDataIndex]
        public Guid ProjectId { get; set; }

        public bool IsCompleted { get; set; }

        public void UpdateWith(IProject project)
        {
            ProjectId = project.Id;
            IsCompleted = project.IsCompleted;
            UpdateJson(ProjectDto.FromProject(project));
        }

        public IProject ToProject()
        {
            return DeserializeJson().ToProject();
        }
    }
}
