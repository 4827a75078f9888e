/*
 * Reports whether Web API attribute routes are already mapped by looking for their route name in
 * the route table.
 */
using System.Web.Http;

namespace AldaLio.Connectors.Web.Api.Initialization
{
    internal static class HttpConfigurationExtensions
    {
        public static bool AreHttpAttributeRoutesMapped(this HttpConfiguration configuration)
        {
            return configuration.Routes.ContainsKey("MS_attributerouteWebApi");
        }
    }
}
