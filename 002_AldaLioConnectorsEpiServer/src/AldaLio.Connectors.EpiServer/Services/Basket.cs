/*
 * Exposes the basket web service, building its core basket service from a new Episerver-specific
 * web service factory.
 */
using AldaLio.Connectors.Core.Services;
using AldaLio.Connectors.Core.Services.Basket;

namespace AldaLio.Connectors.EpiServer.Services
{
    public class Basket : BasketWebService
    {
        public Basket()
            : base(CreateWebServiceFactory().CreateBasketService())
        {
        }

        /// <summary>
        /// Each constructor call gets a fresh factory instance.
        /// </summary>
        private static PureDiWebServiceFactory CreateWebServiceFactory()
        {
            return new EpiserverPureDiWebServiceFactory();
        }
    }
}
