/*
 * Stores a ProjectMetadataDto as JSON in an EPiServer dynamic data store, with an indexed Author
 * field that the repository uses to find a user's record.
 */
using EPiServer.Data.Dynamic;
using AldaLio.Connectors.EpiServer.Repository.Entities.Settings;

namespace AldaLio.Connectors.EpiServer.Repository.Entities.ProjectMetadata
{
    [EPiServerDataStore(AutomaticallyRemapStore = true, AutomaticallyCreateStore = true, StoreName = "AldaLio.ProjectMetadata")]
    public class ProjectMetadataEntity : JsonEntity<ProjectMetadataDto>
    {
        [EPiServerDataIndex]
        public string Author { get; set; }
    }
}
