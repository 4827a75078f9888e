/*
 * Replaces a registered Web API service with the one the factory builds from the current instance,
 * so callers can wrap the existing service instead of discarding it.
 */
using System;
using System.Web.Http.Controllers;

namespace AldaLio.Connectors.Web.Api.Initialization
{
    internal static class ServicesContainerExtensions
    {
        public static void Replace<TService>(this ServicesContainer httpConfigurationServices, Func<TService, TService> serviceFactory)
        {
            var originalService = (TService) httpConfigurationServices.GetService(typeof(TService));
            var replacementService = serviceFactory.Invoke(originalService);

            httpConfigurationServices.Replace(typeof(TService), replacementService);
        }
    }
}
