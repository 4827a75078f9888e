/*
 * Writes the serialized response data as JSON after clearing buffered output, and leaves the
 * status code as it is. The parameterless constructor serializes an empty anonymous object.
 */
namespace AldaLio.Connectors.Core.Services.Response {
    using System.Web;

    public class OkResponse : IResponse {
        public object ResponseData { get; }

        public OkResponse() : this(new { }) {
        }

        public OkResponse(object responseData) {
            this.ResponseData = responseData;
        }

        public void WriteTo(HttpResponse response) {
            response.Clear();
            response.ContentType = "application/json";
            response.Write(this.ResponseData.JsonSerialize(true));
        }
    }
}
