/*
 * Web service endpoint whose behaviour comes from TemporaryBasketWebService. Each instance gets
 * its temporary-basket service from a newly created platform-specific factory.
 */
using AldaLio.Connectors.Core.Services;
using AldaLio.Connectors.Core.Services.Basket;

namespace AldaLio.Connectors.EpiServer.Services
{
    public class TemporaryBasket : TemporaryBasketWebService
    {
        public TemporaryBasket()
            : base(CreateWebServiceFactory().CreateTemporaryBasketService())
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
