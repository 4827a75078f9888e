/*
 * Exposes the shared platform access web service for EPiServer, getting its service from a new
 * EPiServer factory whenever an instance is constructed.
 */
using AldaLio.Connectors.Core.Services;
using AldaLio.Connectors.Core.Services.PlatformAccess;

namespace AldaLio.Connectors.EpiServer.Services
{
    public class PlatformAccess : PlatformAccessWebService
    {
        public PlatformAccess()
            : base(CreateWebServiceFactory().CreatePlatformAccessService())
        {
        }

        private static PureDiWebServiceFactory CreateWebServiceFactory()
        {
            return new EpiserverPureDiWebServiceFactory();
        }
    }
}
