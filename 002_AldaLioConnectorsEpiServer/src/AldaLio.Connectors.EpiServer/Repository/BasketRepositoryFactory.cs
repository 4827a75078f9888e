/*
 * Builds an EpiBasketRepository backed by the checkout metadata repository from its own factory.
 */
using AldaLio.Connectors.Core.Repository;

namespace AldaLio.Connectors.EpiServer.Repository
{
    internal static class BasketRepositoryFactory
    {
        public static IBasketRepository Create()
        {
            return new EpiBasketRepository(CheckoutMetadataRepositoryFactory.Create());
        }
    }
}
