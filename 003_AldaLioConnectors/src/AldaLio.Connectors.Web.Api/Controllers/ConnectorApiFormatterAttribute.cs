/*
 * Per-controller configuration that makes a controller read and write bodies only as JSON with
 * camelCase property names, leaving the global formatters unchanged.
 */
using System;
using System.Net.Http.Formatting;
using System.Web.Http.Controllers;
using Newtonsoft.Json;
using Newtonsoft.Json.Serialization;

namespace AldaLio.Connectors.Web.Api.Controllers
{
    [AttributeUsage(AttributeTargets.Class, Inherited = false)]
    public sealed class ConnectorApiFormatterAttribute : Attribute, IControllerConfiguration
    {
        public void Initialize(HttpControllerSettings controllerSettings, HttpControllerDescriptor controllerDescriptor)
        {
            // Clearing first drops XML and every other inherited formatter, so content negotiation
            // can only choose this JSON formatter.
            controllerSettings.Formatters.Clear();
            controllerSettings.Formatters.Add(CreateFormatter());
        }

        private static JsonMediaTypeFormatter CreateFormatter()
        {
            var serializerSettings = new JsonSerializerSettings {ContractResolver = new CamelCasePropertyNamesContractResolver()};
            return new JsonMediaTypeFormatter {SerializerSettings = serializerSettings};
        }
    }
}
