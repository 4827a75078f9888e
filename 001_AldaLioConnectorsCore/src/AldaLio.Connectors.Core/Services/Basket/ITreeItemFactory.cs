/*
 * Creates basket tree nodes: one from a basket item, and a parent node from a plain item.
 */
using AldaLio.Connectors.Core.Basket;

namespace AldaLio.Connectors.Core.Services.Basket
{
    public interface ITreeItemFactory
    {
        ITreeItem CreateTreeItem(IBasketItem basketItem);
        ITreeItem CreateParentTreeItem(IItem basketItem);
    }
}
