/*
 * Route prefix that places a controller under aldalio/api/{endpointName}; for example, "projects"
 * yields aldalio/api/projects.
 */
using System.Web.Http;

namespace AldaLio.Connectors.Web.Api.Controllers
{
    public class ConnectorApiEndpointAttribute : RoutePrefixAttribute
    {
        public ConnectorApiEndpointAttribute(string endpointName) : base($"aldalio/api/{endpointName}")
        {
        }
    }
}
