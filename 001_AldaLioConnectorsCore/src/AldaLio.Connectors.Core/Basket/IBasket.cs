/*
 * Declares a user's basket of items in one language. Callers can remove chosen items, clear all
 * items, re-run validation, or replace items with updated versions.
 */
using System.Collections.Generic;
using System.Globalization;
using AldaLio.Connectors.Core.Ids;

namespace AldaLio.Connectors.Core.Basket
{
    public interface IBasket
    {
        User Owner { get; }
        IReadOnlyCollection<IBasketItem> Items { get; }
        CultureInfo Language { get; }

        void RemoveItems(IEnumerable<Id> itemIds);

        void ClearAllItems();

        void ReValidate();

        void UpdateWith(IEnumerable<IBasketItem> items);
    }
}
