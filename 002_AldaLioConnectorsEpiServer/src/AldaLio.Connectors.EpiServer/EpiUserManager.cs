/*
 * Identifies the current user from the EPiServer profile, using its user name and display name
 * when a profile exists. When there is no profile, or reading the profile throws, the principal's
 * identity name is used with an empty display name.
 */
using EPiServer.Personalization;
using EPiServer.Security;
using AldaLio.Connectors.Core;

namespace AldaLio.Connectors.EpiServer
{
    public class EpiUserManager : IUserManager
    {
        public User GetCurrentUser()
        {
            try
            {
                if (EPiServerProfile.Current != null)
                {
                    return new User(EPiServerProfile.Current.UserName, EPiServerProfile.Current.DisplayName);
                }

                return new User(PrincipalInfo.CurrentPrincipal.Identity.Name, string.Empty);
            }
            catch (System.Exception)
            {
                return new User(PrincipalInfo.CurrentPrincipal.Identity.Name, string.Empty);
            }
        }
    }
}
