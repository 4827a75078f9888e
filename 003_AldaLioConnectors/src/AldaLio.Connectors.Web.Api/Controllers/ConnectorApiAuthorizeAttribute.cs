/*
 * Authorization filter that admits a request only when it carries a principal and the shared
 * Authorizer accepts that principal.
 */
using System.Security.Principal;
using System.Web.Http;
using AldaLio.Connectors.Web.Api.Initialization;
using IConnectorApiAuthorizer = AldaLio.Connectors.Web.Api.Initialization.IConnectorApiAuthorizer;

namespace AldaLio.Connectors.Web.Api.Controllers
{
    public sealed class ConnectorApiAuthorizeAttribute : AuthorizeAttribute
    {
        /// <summary>
        /// Static, so one authorizer serves every use of the attribute; it stays
        /// AuthorizeIfLoggedIn until initialization assigns another.
        /// </summary>
        internal static IConnectorApiAuthorizer Authorizer { get; set; } = new AuthorizeIfLoggedIn();

        protected override bool IsAuthorized(System.Web.Http.Controllers.HttpActionContext actionContext)
        {
            var principal = actionContext?.RequestContext?.Principal;
            return principal != null && Authorizer.IsAuthorized(principal);
        }
    }
}
