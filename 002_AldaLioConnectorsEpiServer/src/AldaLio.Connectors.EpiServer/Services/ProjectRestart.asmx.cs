/*
 * Exposes the shared project restart web service for EPiServer, building its service through a new
 * EPiServer factory each time an instance is constructed.
 */
using AldaLio.Connectors.Core.Services;
using AldaLio.Connectors.Core.Services.Projects;

namespace AldaLio.Connectors.EpiServer.Services
{
    public class ProjectRestart : ProjectRestartWebService
    {
        public ProjectRestart()
            : base(CreateWebServiceFactory().CreateProjectRestartService())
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
