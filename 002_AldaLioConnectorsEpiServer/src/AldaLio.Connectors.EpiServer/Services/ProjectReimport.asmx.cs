/*
 * Exposes the shared project reimport web service for EPiServer, building its service through a
 * new EPiServer factory each time an instance is constructed.
 */
using AldaLio.Connectors.Core.Services;
using AldaLio.Connectors.Core.Services.Projects;

namespace AldaLio.Connectors.EpiServer.Services
{
    public class ProjectReimport : ProjectReimportWebService
    {
        public ProjectReimport() : base(CreateWebServiceFactory().CreateProjectReimportService())
        {
        }

        #region Repositories
        private static PureDiWebServiceFactory CreateWebServiceFactory()
        {
            return new EpiserverPureDiWebServiceFactory();
        }
        #endregion
    }
}
