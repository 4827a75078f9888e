/*
 * Writes an HTTP 400 whose body is the empty JSON object; Clear first drops any output that is
 * already buffered.
 */
namespace AldaLio.Connectors.Core.Services.Response {
    using System.Web;

    public class BadRequestResponse : IResponse {
        public void WriteTo(HttpResponse response) {
            response.Clear();
            response.StatusCode = 400;
            response.ContentType = "application/json";
            response.Write("{}");
        }
    }
}
