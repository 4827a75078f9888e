/*
 * Web service endpoint whose behaviour comes from TranslationTreesWebService. Each instance
 * receives the service from CreateTranslationSettingsService on a newly created platform-specific
 * factory.
 */
using AldaLio.Connectors.Core.Services;
using AldaLio.Connectors.Core.Services.TranslationTree;

namespace AldaLio.Connectors.EpiServer.Services
{
    public class TranslationTrees : TranslationTreesWebService
    {
        public TranslationTrees()
            : base(CreateWebServiceFactory().CreateTranslationSettingsService())
        {
        }

        private static PureDiWebServiceFactory CreateWebServiceFactory()
        {
            return new EpiserverPureDiWebServiceFactory();
        }
    }
}
