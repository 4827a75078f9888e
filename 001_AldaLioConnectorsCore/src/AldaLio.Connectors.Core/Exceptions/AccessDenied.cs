/*
 * Signals that a user may not translate an item; the message shows the user's full name, login,
 * and the item's name and ID.
 */
using AldaLio.Connectors.Core.Ids;

namespace AldaLio.Connectors.Core.Exceptions
{
    public class AccessDenied : ConnectorException
    {
        public AccessDenied(User user, Id itemId, string itemName)

            : base(
                $@"User {user.FullName} ({user.Login
                    }) does not have the necessary permissions to translate item ""{itemName}"" ({itemId}).")
        {
        }
    }
}
