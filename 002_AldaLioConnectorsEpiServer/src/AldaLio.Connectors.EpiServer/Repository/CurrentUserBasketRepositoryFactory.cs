/*
 * Builds a CurrentUserBasketRepository from the BasketRepositoryFactory repository and a new
 * EpiUserManager.
 */
using AldaLio.Connectors.Core.Repository;

namespace AldaLio.Connectors.EpiServer.Repository
{
    internal static class CurrentUserBasketRepositoryFactory
    {
        public static ICurrentUserBasketRepository Create()
        {
            return new CurrentUserBasketRepository(BasketRepositoryFactory.Create(), new EpiUserManager());
        }
    }
}
