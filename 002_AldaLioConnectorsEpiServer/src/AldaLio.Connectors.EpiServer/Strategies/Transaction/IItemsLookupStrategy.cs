/*
 * Defines a strategy that gets the items for a content reference in one language.
 */
using System.Collections.Generic;
using EPiServer.Core;
using AldaLio.Connectors.Core;

namespace AldaLio.Connectors.EpiServer.Strategies.Transaction
{
    public interface IItemsLookupStrategy
    {
        List<IItem> GetItems(ContentReference reference, string language);
    }
}
