/*
 * Declares a short-lived basket of items whose items can be removed one at a time or all cleared.
 */
using System.Collections.Generic;
using AldaLio.Connectors.Core.Ids;

namespace AldaLio.Connectors.Core.Basket
{
    public interface ITemporaryBasket
    {
        IReadOnlyCollection<IBasketItem> Items { get; }
        void RemoveItem(Id itemId);

        void Clear();
    }
}
