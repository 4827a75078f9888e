/*
 * Treats a request as a connector API request when its path contains aldalio/api anywhere; the
 * match is case-sensitive, so /AldaLio/API/x does not qualify.
 */
using System.Net.Http;

namespace AldaLio.Connectors.Web.Api.Initialization
{
    internal static class HttpRequestMessageExtensions
    {
        public static bool IsConnectorApiRequest(this HttpRequestMessage request)
        {
            return request.RequestUri.AbsolutePath.Contains("aldalio/api");
        }
    }
}
