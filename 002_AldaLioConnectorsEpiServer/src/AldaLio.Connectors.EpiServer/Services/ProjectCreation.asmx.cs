/*
 * Exposes the shared project creation web service for EPiServer, building its service through a
 * new EPiServer factory every time an instance of it is constructed.
 */
using AldaLio.Connectors.Core.Services;
using AldaLio.Connectors.Core.Services.Projects;

namespace AldaLio.Connectors.EpiServer.Services
{
    public class ProjectCreation : ProjectCreationWebService
    {
        public ProjectCreation()
            : base(CreateWebServiceFactory().CreateProjectCreationService())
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
