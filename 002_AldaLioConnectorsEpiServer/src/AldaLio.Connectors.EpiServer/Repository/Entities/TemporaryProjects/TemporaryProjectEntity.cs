/*
 * Store record for a temporary project with a TemporaryProjectDto payload, indexed by the
 * ProjectId Guid so a project's record can be looked up.
 */
using System;
using EPiServer.Data.Dynamic;
using AldaLio.Connectors.EpiServer.Repository.Entities.Settings;

namespace AldaLio.Connectors.EpiServer.Repository.Entities.TemporaryProjects
{
    [EPiServerDataStore(
        AutomaticallyRemapStore = true,
        AutomaticallyCreateStore = true,
        StoreName = StoreName.TemporaryProject)]
    public class TemporaryProjectEntity : JsonEntity<TemporaryProjectDto>
    {
        [EPiServerDataIndex]
        public Guid ProjectId { get; set; }
    }
}
