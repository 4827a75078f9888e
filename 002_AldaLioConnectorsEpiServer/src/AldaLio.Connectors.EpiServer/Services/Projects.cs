/*
 * Exposes the shared projects web service for EPiServer, building its projects service through a
 * new EPiServer factory whenever an instance is constructed.
 */
using AldaLio.Connectors.Core.Services;
using AldaLio.Connectors.Core.Services.Projects;

namespace AldaLio.Connectors.EpiServer.Services
{
    public class Projects : ProjectsWebService
    {
        public Projects()
            : base(CreateWebServiceFactory().CreateProjectsService())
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
