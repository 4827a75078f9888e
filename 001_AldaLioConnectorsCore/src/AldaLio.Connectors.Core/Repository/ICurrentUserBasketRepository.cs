/*
 * Basket storage for the current user, so no owner is ever passed in.
 */
using AldaLio.Connectors.Core.Basket;

namespace AldaLio.Connectors.Core.Repository
{
    public interface ICurrentUserBasketRepository
    {
        void SaveBasket(IBasket basket);

        IBasket GetBasket();
    }
}
