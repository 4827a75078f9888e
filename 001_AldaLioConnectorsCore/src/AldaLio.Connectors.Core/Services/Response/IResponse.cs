/*
 * A response that writes its own content onto an ASP.NET HttpResponse.
 */
using System.Web;

namespace AldaLio.Connectors.Core.Services.Response
{
    public interface IResponse
    {
        void WriteTo(HttpResponse response);
    }
}
