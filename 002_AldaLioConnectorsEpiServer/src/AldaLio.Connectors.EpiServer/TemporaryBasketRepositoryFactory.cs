/*
 * Creates a temporary basket repository tied to the current EPiServer user.
 */
using AldaLio.Connectors.Core.Basket;

namespace AldaLio.Connectors.EpiServer
{
    internal static class TemporaryBasketRepositoryFactory
    {
        public static ITemporaryBasketRepository Create()
        {
            return new TemporaryBasketRepository(new EpiUserManager());
        }
    }
}
