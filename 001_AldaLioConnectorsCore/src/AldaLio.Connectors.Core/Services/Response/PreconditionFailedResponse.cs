/*
 * Writes an HTTP 412 with the serialized response data as JSON, after clearing buffered output.
 * Unlike the other responses, it has no constructor for an empty body.
 */
namespace AldaLio.Connectors.Core.Services.Response {
    using System.Web;

    public class PreconditionFailedResponse : IResponse {
        public PreconditionFailedResponse(object responseData) {
            this.ResponseData = responseData;
        }

        public object ResponseData { get; }

        public void WriteTo(HttpResponse response) {
            response.Clear();
            response.StatusCode = 412;
            response.ContentType = "application/json";
            response.Write(this.ResponseData.JsonSerialize(true));
        }
    }
}
