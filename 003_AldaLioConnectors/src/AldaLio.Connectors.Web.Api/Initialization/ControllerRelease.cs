/*
 * Disposable adapter that calls the resolver's Release on its controller when disposed;
 * registering it with a request ties the controller's release to the disposal of that request.
 */
using System;
using System.Web.Http.Controllers;

namespace AldaLio.Connectors.Web.Api.Initialization
{
    internal class ControllerRelease : IDisposable
    {
        private readonly IControllerResolver controllerResolver;
        private readonly IHttpController controller;

        public ControllerRelease(IControllerResolver controllerResolver, IHttpController controller)
        {
            this.controllerResolver = controllerResolver;
            this.controller = controller;
        }

        public void Dispose()
        {
            controllerResolver.Release(controller);
        }
    }
}
