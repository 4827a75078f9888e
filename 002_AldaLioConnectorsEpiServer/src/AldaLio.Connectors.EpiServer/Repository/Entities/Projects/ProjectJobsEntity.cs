/*
 * Store record for the project-jobs payload. Unlike the other entities here, it declares no
 * indexed property.
 */
using EPiServer.Data.Dynamic;
using AldaLio.Connectors.EpiServer.Repository.Entities.Settings;

namespace AldaLio.Connectors.EpiServer.Repository.Entities.Projects
{
    [EPiServerDataStore(
        AutomaticallyRemapStore = true,
        AutomaticallyCreateStore = true,
        StoreName = StoreName.ProjectJobs)]
    public class ProjectJobsEntity : JsonEntity<ProjectJobsDto>
    {
    }
}
