/*
 * Defines the record kept in the temporary-project dynamic data store. The JsonEntity base holds
 * the project as a serialized TemporaryProjectDto, and ProjectId sits in its own indexed column
 * for lookups by id.
 */
using System;
using EPiServer.Data;
using EPiServer.Data.Dynamic;
using AldaLio.EpiServer.Translation.AddOn.Repository.Entities.ProjectMetadata;
using AldaLio.EpiServer.Translation.AddOn.Repository.Entities.Settings;

namespace AldaLio.EpiServer.Translation.AddOn.Repository.Entities.TemporaryProjects
{
    [EPiServerDataStore(AutomaticallyRemapStore = true, AutomaticallyCreateStore = true, StoreName = StoreName.TemporaryProject)]
    public class TemporaryProjectEntity : JsonEntity<TemporaryProjectDto>
    {
        [EPiServerDataIndex]
        public Guid ProjectId { get; set; }
    }
}
