/*
 * Builds tree items from a flat sequence of basket items and returns the resulting read-only
 * collection.
 */
using AldaLio.Connectors.Core.Basket;
using System.Collections.Generic;

namespace AldaLio.Connectors.Core.Services.Basket
{
    public interface IBasketTreeBuilder
    {
        IReadOnlyCollection<ITreeItem> BuildBasketTree(IEnumerable<IBasketItem> items);
    }
}
