namespace AldaLio.Connectors.Core.Exceptions
{
    /// <summary>
    /// Exception thrown when a user could not be found.
    /// </summary>
    /// <seealso cref="AldaLio.Connectors.Core.ConnectorException" />
    public class UserDoesNotExist : ConnectorException
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="UserDoesNotExist"/> class.
        /// </summary>
        /// <param name="user">The user.</param>
        public UserDoesNotExist(User user) : base($"User {user.FullName} ({user.Login}) does not exist.")
        {
        }
    }
}
