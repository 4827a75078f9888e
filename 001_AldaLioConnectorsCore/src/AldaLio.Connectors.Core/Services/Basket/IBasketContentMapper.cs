/*
 * Maps basket items into BasketTreeItem entries, returned as a read-only collection.
 */
using System.Collections.Generic;
using AldaLio.Connectors.Core.Basket;

namespace AldaLio.Connectors.Core.Services.Basket
{
    public interface IBasketContentMapper
    {
        IReadOnlyCollection<BasketTreeItem> GetBasketContent(IEnumerable<IBasketItem> basket);
    }
}
