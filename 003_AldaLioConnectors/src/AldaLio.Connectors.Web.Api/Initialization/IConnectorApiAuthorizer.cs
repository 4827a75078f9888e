/*
 * Declares a yes-or-no check on whether a principal is authorized.
 */
using System.Security.Principal;

namespace AldaLio.Connectors.Web.Api.Initialization
{
    public interface IConnectorApiAuthorizer
    {
        bool IsAuthorized(IPrincipal principal);
    }
}
