/*
 * Stores a ProjectDto as JSON in the "AldaLio.Project" dynamic data store, with an indexed
 * ProjectId column, kept apart from the JSON, for lookups.
 */
using EPiServer.Data.Dynamic;
using AldaLio.EpiServer.Translation.AddOn.Repository.Entities.Settings;

namespace AldaLio.EpiServer.Translation.AddOn.Repository.Entities.Projects {
    [EPiServerDataStore(AutomaticallyRemapStore = true, AutomaticallyCreateStore = true,
        StoreName = "AldaLio.Project")]
    public class ProjectEntity : JsonEntity<ProjectDto> {
        [EPiServerDataIndex]
        public System.Guid ProjectId { get; set; }
    }
}
