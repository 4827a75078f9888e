/*
 * Stores project metadata as a JSON document in the "AldaLio.ProjectMetadata" dynamic data store,
 * which is created or remapped automatically.
 */
using EPiServer.Data.Dynamic;
using AldaLio.EpiServer.Translation.AddOn.Repository.Entities.Settings;

namespace AldaLio.EpiServer.Translation.AddOn.Repository.Entities.ProjectMetadata {
    [EPiServerDataStore(AutomaticallyRemapStore = true, AutomaticallyCreateStore = true,
        StoreName = "AldaLio.ProjectMetadata")]
    public class ProjectMetadataEntity : JsonEntity<ProjectMetadataDto> {
        /// <summary>
        /// Indexed for queries, and kept apart from the JSON, so UpdateJson leaves it unchanged.
        /// </summary>
        [EPiServerDataIndex]
        public string Author { get; set; }
    }
}
