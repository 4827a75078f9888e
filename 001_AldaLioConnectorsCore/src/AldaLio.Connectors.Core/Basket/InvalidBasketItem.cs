/*
 * A basket item that failed validation, carrying a text description of the error next to the
 * copied item state.
 */
namespace AldaLio.Connectors.Core.Basket
{
    public class InvalidBasketItem : BasketItem, IInvalidBasketItem
    {
        public InvalidBasketItem(IBasketItem basketItem, string errorDescription) 
            : base(basketItem)
        {
            ErrorDescription = errorDescription;
        }

        public string ErrorDescription { get; }
    }
}
