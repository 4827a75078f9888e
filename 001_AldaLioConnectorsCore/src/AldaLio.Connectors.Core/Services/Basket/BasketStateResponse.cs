/*
 * Wraps only the basket counts, as returned after a selection change.
 */
namespace AldaLio.Connectors.Core.Services.Basket
{
    public class BasketStateResponse
    {
        public BasketState BasketState { get; }

        public BasketStateResponse(BasketState basketState)
        {
            BasketState = basketState;
        }
    }
}
