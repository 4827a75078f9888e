/*
 * Controller resolver that creates controllers through their parameterless constructor and, on
 * release, disposes those that implement IDisposable.
 */
using System.Web.Http.Controllers;

namespace AldaLio.Connectors.Web.Api.Initialization
{
    public class ActivatorControllerResolver : IControllerResolver
    {
        public IHttpController Resolve(System.Type controllerType)
        {
            return (IHttpController) System.Activator.CreateInstance(controllerType);
        }

        public void Release(IHttpController controller)
        {
            (controller as System.IDisposable)?.Dispose();
        }
    }
}
