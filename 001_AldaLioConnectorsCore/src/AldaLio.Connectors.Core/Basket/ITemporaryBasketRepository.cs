/*
 * Declares loading and saving the current temporary basket.
 */
namespace AldaLio.Connectors.Core.Basket
{
    public interface ITemporaryBasketRepository
    {
        ITemporaryBasket GetTemporaryBasket();

        void SaveTemporaryBasket(ITemporaryBasket temporaryBasket);
    }
}
