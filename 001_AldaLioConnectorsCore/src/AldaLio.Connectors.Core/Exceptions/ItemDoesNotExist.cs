/*
 * Raised when an item ID has no matching item. The message shows the ID.
 */
using AldaLio.Connectors.Core.Ids;

namespace AldaLio.Connectors.Core.Exceptions
{
    public class ItemDoesNotExist : ConnectorException
    {
        public ItemDoesNotExist(Id itemId) : base($"The item with ID {itemId} does not exist.")
        {
        }
    }
}
