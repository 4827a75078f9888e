/*
 * Declares a basket item that carries a readable description of its error.
 */
namespace AldaLio.Connectors.Core.Basket
{
    public interface IInvalidBasketItem : IBasketItem
    {
        string ErrorDescription { get; }
    }
}
