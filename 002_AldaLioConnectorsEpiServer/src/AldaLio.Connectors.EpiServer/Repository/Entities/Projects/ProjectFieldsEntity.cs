/*
 * Dynamic data store row that keeps a project's exported field lists as JSON in store
 * "AldaLio.ProjectFields", with the project id in an indexed column.
 */
using System;
using EPiServer.Data;
using EPiServer.Data.Dynamic;
using AldaLio.Connectors.EpiServer.Repository.Entities.Settings;

namespace AldaLio.Connectors.EpiServer.Repository.Entities.Projects
{
    [EPiServerDataStore(AutomaticallyCreateStore = true, AutomaticallyRemapStore = true, StoreName = "AldaLio.ProjectFields")]
    public class ProjectFieldsEntity : JsonEntity<ProjectFieldsDto>
    {
        [EPiServerDataIndex]
        public Guid ProjectId { get; set; }
    }
}
