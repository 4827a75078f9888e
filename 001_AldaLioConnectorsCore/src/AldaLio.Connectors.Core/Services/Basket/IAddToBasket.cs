/*
 * Commits the temporary basket, leaving out any items whose ids are in the given array.
 */
namespace AldaLio.Connectors.Core.Services.Basket
{
    public interface IAddToBasket
    {
        void CommitTemporaryBasket(string[] excludedItemIds);
    }
}
