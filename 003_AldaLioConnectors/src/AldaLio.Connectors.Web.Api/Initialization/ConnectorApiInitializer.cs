/*
 * Wires the connector API into an existing Web API configuration. Initialize maps attribute routes
 * when needed and wraps the current controller activator and selector, so that aldalio/api
 * requests are served by the connector's own resolver. It then sets the authorizer that every
 * ConnectorApiAuthorize attribute consults and finalizes the configuration.
 */
using System.Web.Http;
using System.Web.Http.Dispatcher;
using AldaLio.Connectors.Core;
using AldaLio.Connectors.Core.Configuration;
using AldaLio.Connectors.Web.Api.Controllers;

namespace AldaLio.Connectors.Web.Api.Initialization
{
    public class ConnectorApiInitializer
    {
        private readonly HttpConfiguration httpConfiguration;
        private readonly IConnectorApiAuthorizer authorizer;
        private readonly IControllerResolver controllerResolver;
        private readonly IConnectorConfiguration connectorConfiguration;

        public ConnectorApiInitializer(HttpConfiguration httpConfiguration,
                                       IConnectorApiAuthorizer authorizer,
                                       IControllerResolver controllerResolver,
                                       IConnectorConfiguration connectorConfiguration)
        {
            this.httpConfiguration = httpConfiguration;
            this.authorizer = authorizer;
            this.controllerResolver = controllerResolver;
            this.connectorConfiguration = connectorConfiguration;
        }

        public void Initialize()
        {
            // Routes and service replacements are all in place before EnsureInitialized completes
            // the configuration, including any attribute routes just mapped.
            RegisterRoutes();
            RegisterControllerActivator();
            RegisterControllerSelector();
            RegisterAuthorizer();

            httpConfiguration.EnsureInitialized();
        }

        private void RegisterRoutes()
        {
            // Mapping is skipped when the attribute route entry already exists, because Web API
            // registers all attribute routes under a single route name and mapping again would add
            // that name twice; it is also skipped when configuration disables it.
            if (httpConfiguration.AreHttpAttributeRoutesMapped())
            {
                ConnectorContext.Log.Info("Skipping attribute route configuration. Attribute routes already configured.");
                return;
            }

            if (connectorConfiguration.IsAttributeRouteMappingDisabled)
            {
                ConnectorContext.Log.Info("Skipping attribute route configuration. Attribute route mapping is disabled.");
                return;
            }

            httpConfiguration.MapHttpAttributeRoutes();
        }

        /// <summary>
        /// The factory receives whatever activator is registered at this point and returns the
        /// wrapper, which keeps that activator for requests outside aldalio/api.
        /// </summary>
        private void RegisterControllerActivator()
        {
            httpConfiguration.Services.Replace(new System.Func<IHttpControllerActivator, IHttpControllerActivator>(
                originalActivator =>
                {
                    return
                        new ConnectorApiControllerActivator(
                            originalActivator,
                            controllerResolver);
                }));
        }

        /// <summary>
        /// Applies the same wrapping to the controller selector; the wrapper also receives
        /// httpConfiguration for its default selection.
        /// </summary>
        private void RegisterControllerSelector()
        {
            httpConfiguration.Services.Replace(new System.Func<IHttpControllerSelector, IHttpControllerSelector>(
                originalSelector =>
                {
                    return
                        new ConnectorApiControllerSelector(
                            originalSelector,
                            httpConfiguration);
                }));
        }

        /// <summary>
        /// A static assignment, so it affects every ConnectorApiAuthorize use in the process.
        /// </summary>
        private void RegisterAuthorizer()
        {
            ConnectorApiAuthorizeAttribute.Authorizer = authorizer;
        }
    }
}
