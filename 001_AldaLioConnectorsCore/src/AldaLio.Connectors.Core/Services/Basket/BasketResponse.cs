/*
 * Pairs the built basket tree with its selection counts for one response.
 */
namespace AldaLio.Connectors.Core.Services.Basket
{
    public class BasketResponse
    {
        public ITreeItem[] Basket { get; }
        public BasketState BasketState { get; }

        public BasketResponse(ITreeItem[] basketTreeItems, BasketState basketState)
        {
            Basket = basketTreeItems;
            // A null state becomes all-zero counts.
            BasketState = basketState ?? new BasketState();
        }
    }
}
