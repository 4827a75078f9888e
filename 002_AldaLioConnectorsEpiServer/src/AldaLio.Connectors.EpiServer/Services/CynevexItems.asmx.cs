/*
 * Web service endpoint whose behaviour comes from CynevexItemsWebService. Each instance builds its
 * service through a newly created platform-specific factory.
 */
using AldaLio.Connectors.Core.Services;
using AldaLio.Connectors.Core.Services.CynevexItems;

namespace AldaLio.Connectors.EpiServer.Services
{
    public class CynevexItems : CynevexItemsWebService
    {
        public CynevexItems() : base(CreateWebServiceFactory().CreateCynevexItemsService())
        {
        }

        private static PureDiWebServiceFactory CreateWebServiceFactory()
        {
            return new EpiserverPureDiWebServiceFactory();
        }
    }
}
