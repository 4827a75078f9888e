/*
 * Exposes the shared languages web service for EPiServer, taking its service from a new EPiServer
 * factory on each construction.
 */
using AldaLio.Connectors.Core.Services;
using AldaLio.Connectors.Core.Services.Languages;

namespace AldaLio.Connectors.EpiServer.Services
{
    public class Languages : LanguagesWebService
    {
        public Languages() : base(CreateWebServiceFactory().CreateLanguagesService())
        {
        }

        private static PureDiWebServiceFactory CreateWebServiceFactory()
        {
            return new EpiserverPureDiWebServiceFactory();
        }
    }
}
