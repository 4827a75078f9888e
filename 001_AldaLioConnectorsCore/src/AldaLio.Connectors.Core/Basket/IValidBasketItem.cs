/*
 * Extends IUploadedBasketItem with no members of its own, so it only narrows the type.
 */
namespace AldaLio.Connectors.Core.Basket
{
    public interface IValidBasketItem : IUploadedBasketItem
    {
    }
}
