/*
 * Declares storage for baskets by owning user, with methods to save a basket, fetch one by owner,
 * or read them all.
 */
using System.Collections.Generic;
using AldaLio.Connectors.Core.Basket;

namespace AldaLio.Connectors.Core.Repository
{
    public interface IBasketRepository
    {
        void SaveBasket(IBasket basket);
        IBasket GetBasket(User owner);
        IReadOnlyCollection<IBasket> GetAllBaskets();
    }
}
