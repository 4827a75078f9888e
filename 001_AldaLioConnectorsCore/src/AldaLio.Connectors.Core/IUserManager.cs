/*
 * Returns the user currently working with the connector.
 */
namespace AldaLio.Connectors.Core
{
    public interface IUserManager
    {
        User GetCurrentUser();
    }
}
