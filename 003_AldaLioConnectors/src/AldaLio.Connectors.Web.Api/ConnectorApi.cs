/*
 * Holds the fixed route prefix string for the connector's web API.
 */
namespace AldaLio.Connectors.Web.Api
{
    internal static class ConnectorApi
    {
        public const string RoutePrefix = "aldalio/api";
    }
}
