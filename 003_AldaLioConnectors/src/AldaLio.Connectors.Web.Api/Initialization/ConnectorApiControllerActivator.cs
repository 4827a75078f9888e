/*
 * Replacement controller activator that chooses how to create a controller by request path.
 * Requests under aldalio/api get their controller from the connector's resolver, and all others go
 * to the activator that was registered before. For connector controllers a ControllerRelease is
 * registered on the request, so the resolver's Release runs when Web API disposes the request.
 */
using System;
using System.Net.Http;
using System.Web.Http.Controllers;
using System.Web.Http.Dispatcher;

namespace AldaLio.Connectors.Web.Api.Initialization
{
    internal class ConnectorApiControllerActivator : IHttpControllerActivator
    {
        private readonly IHttpControllerActivator originalActivator;
        private readonly IControllerResolver controllerResolver;

        public ConnectorApiControllerActivator(IHttpControllerActivator originalActivator, IControllerResolver controllerResolver)
        {
            this.originalActivator = originalActivator;
            this.controllerResolver = controllerResolver;
        }

        public IHttpController Create(HttpRequestMessage request, HttpControllerDescriptor controllerDescriptor,
            Type controllerType)
        {
            return request.IsConnectorApiRequest() ? CreateConnectorApiController(request, controllerType) : CreateOriginalController(request, controllerDescriptor, controllerType);
        }

        private IHttpController CreateConnectorApiController(HttpRequestMessage request, Type controllerType)
        {
            var httpController = controllerResolver.Resolve(controllerType);
            // Without this registration, the resolver would never be asked to release the
            // controller.
            request.RegisterForDispose(new ControllerRelease(controllerResolver, httpController));

            return httpController;
        }

        private IHttpController CreateOriginalController(HttpRequestMessage request,
            HttpControllerDescriptor controllerDescriptor,
            Type controllerType)
        {
            // If there is no original activator, this returns null instead of throwing.
            return originalActivator?.Create(request, controllerDescriptor, controllerType);
        }
    }
}
