/*
 * Authorizer that accepts every principal, so any request reaching it passes.
 */
using System.Security.Principal;

namespace AldaLio.Connectors.Web.Api.Initialization
{
    public class AuthorizeAll : IConnectorApiAuthorizer
    {
        public bool IsAuthorized(IPrincipal principal)
        {
            return true;
        }
    }
}
