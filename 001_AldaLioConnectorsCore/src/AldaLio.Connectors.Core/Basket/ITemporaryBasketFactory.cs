/*
 * Declares building a temporary basket from a set of items.
 */
using System.Collections.Generic;

namespace AldaLio.Connectors.Core.Basket
{
    public interface ITemporaryBasketFactory
    {
        ITemporaryBasket Create(ISet<IItem> items);
    }
}
