/*
 * Web service endpoint whose behaviour comes from SmartAddWebService. Each instance gets its
 * smart-add service from a newly created platform-specific factory.
 */
using AldaLio.Connectors.Core.Services;
using AldaLio.Connectors.Core.Services.SmartAdd;

namespace AldaLio.Connectors.EpiServer.Services
{
    public class SmartAdd : SmartAddWebService
    {
        public SmartAdd()
            : base(CreateWebServiceFactory().CreateSmartAddService())
        {
        }

        private static PureDiWebServiceFactory CreateWebServiceFactory()
        {
            return new EpiserverPureDiWebServiceFactory();
        }
    }
}
