/*
 * Authorizer that accepts only authenticated identities; a null principal or identity counts as
 * not authorized.
 */
using System.Security.Principal;

namespace AldaLio.Connectors.Web.Api.Initialization
{
    public class AuthorizeIfLoggedIn : IConnectorApiAuthorizer
    {
        public bool IsAuthorized(IPrincipal principal)
        {
            return principal?.Identity?.IsAuthenticated ?? false;
        }
    }
}
