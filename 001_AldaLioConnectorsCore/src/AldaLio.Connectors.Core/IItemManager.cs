/*
 * Resolves a field id from a string value and gives an item's path, which BasketTreeBuilder
 * HTML-encodes for display.
 */
using AldaLio.Connectors.Core.Ids;

namespace AldaLio.Connectors.Core
{
    public interface IItemManager
    {
        Id GetFieldId(string value);

        string GetItemPath(Item item);
    }
}
