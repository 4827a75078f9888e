/*
 * Exposes the basket-state web service, whose core service comes from a new Episerver-specific web
 * service factory.
 */
using AldaLio.Connectors.Core.Services;
using AldaLio.Connectors.Core.Services.Basket;

namespace AldaLio.Connectors.EpiServer.Services
{
    public class BasketState : BasketStateWebService
    {
        public BasketState()
            : base(CreateWebServiceFactory().CreateBasketStateService())
        {
        }

        /// <summary>
        /// Each construction creates its own factory, so factories share no state.
        /// </summary>
        private static PureDiWebServiceFactory CreateWebServiceFactory()
        {
            return new EpiserverPureDiWebServiceFactory();
        }
    }
}
