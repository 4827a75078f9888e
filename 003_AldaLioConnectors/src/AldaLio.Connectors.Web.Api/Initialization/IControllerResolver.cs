/*
 * Declares how a Web API controller instance is created for a type and how it is released
 * afterwards.
 */
using System;
using System.Web.Http.Controllers;

namespace AldaLio.Connectors.Web.Api.Initialization
{
    public interface IControllerResolver
    {
        IHttpController Resolve(Type controllerType);
        void Release(IHttpController controller);
    }
}
