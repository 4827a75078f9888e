/*
 * Scopes basket access to the current user. Reads fetch the basket of whichever user the user
 * manager reports, while saves pass the basket through unchanged. The extension wraps one
 * read-modify-save round trip.
 */
namespace AldaLio.Connectors.Core.Repository
{
    using System;
    using Basket;

    public static class ICurrentUserBasketRepositoryExtensions
    {
        /// <summary>
        /// The action changes the fetched basket in place, and that same object is then saved and
        /// returned. If the action throws, nothing is saved.
        /// </summary>
        public static IBasket UpdateUserBasket(this ICurrentUserBasketRepository basketRepository, Action<IBasket> basketAction)
        {
            var basket = basketRepository.GetBasket();
            basketAction(basket);
            basketRepository.SaveBasket(basket);
            return basket;
        }
    }

    public class CurrentUserBasketRepository : ICurrentUserBasketRepository
    {
        private readonly IBasketRepository basketRepository;
        private readonly IUserManager userManager;

        public CurrentUserBasketRepository(IBasketRepository basketRepository, IUserManager userManager)
        {
            this.basketRepository = basketRepository;
            this.userManager = userManager;
        }

        public IBasket GetBasket()
        {
            return basketRepository.GetBasket(userManager.GetCurrentUser());
        }

        public void SaveBasket(IBasket basket)
        {
            basketRepository.SaveBasket(basket);
        }
    }
}
