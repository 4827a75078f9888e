/*
 * Writes an HTTP 404 with the serialized response data as JSON, after clearing buffered output.
 * The parameterless constructor serializes an empty anonymous object.
 */
namespace AldaLio.Connectors.Core.Services.Response {
    using System.Web;

    public class NotFoundResponse : IResponse {
        public object ResponseData { get; }

        public NotFoundResponse() : this(new { }) {
        }

        public NotFoundResponse(object responseData) {
            this.ResponseData = responseData;
        }

        public void WriteTo(HttpResponse response) {
            response.Clear();
            response.StatusCode = 404;
            response.ContentType = "application/json";
            response.Write(this.ResponseData.JsonSerialize(true));
        }
    }
}
