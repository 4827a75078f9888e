/*
 * Holds a login and full name, collapsing doubled backslashes in the login, so a\\b becomes a\b.
 */
namespace AldaLio.Connectors.Core
{
    public class User
    {
        public User(string login, string fullName)
        {
            Login = login.Replace(@"\\",@"\");
            FullName = fullName;
        }

        public string Login { get; }

        public string FullName { get; }
    }
}
