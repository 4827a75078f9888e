/*
 * Controller selector that leaves non-connector requests to the selector registered before it and
 * picks controllers for aldalio/api requests with the default selection logic over this
 * configuration.
 */
using System.Net.Http;
using System.Web.Http;
using System.Web.Http.Controllers;
using System.Web.Http.Dispatcher;

namespace AldaLio.Connectors.Web.Api.Initialization
{
    internal class ConnectorApiControllerSelector : DefaultHttpControllerSelector
    {
        private readonly IHttpControllerSelector originalSelector;

        public ConnectorApiControllerSelector(IHttpControllerSelector originalSelector, HttpConfiguration configuration) : base(configuration)
        {
            this.originalSelector = originalSelector;
        }

        public override HttpControllerDescriptor SelectController(HttpRequestMessage request)
        {
            // Uses the same path test as the activator, so the selector and the activator agree on
            // which requests are connector requests.
            if (!request.IsConnectorApiRequest())
            {
                return originalSelector.SelectController(request);
            }
            return base.SelectController(request);
        }
    }
}
