/*
 * JSON web methods for re-import. Each takes its request as one JSON string and deserializes it
 * into either a document-level or an assignment-level request type. It then calls
 * ProjectReImportService.ReImport, where the request's static type picks the overload, and writes
 * the result to the current response.
 */
using System.Web.Script.Services;
using System.Web.Services;

namespace AldaLio.Connectors.Core.Services.Projects
{
    [ScriptService]
    public class ProjectReimportWebService : SecureWebService
    {
        private readonly ProjectReImportService projectReImportService;

        public ProjectReimportWebService(ProjectReImportService projectReImportService)
        {
            this.projectReImportService = projectReImportService;
        }

        [WebMethod, ScriptMethod(ResponseFormat = ResponseFormat.Json)]
        public void ReImportDocument(string request)
        {
            var reImportRequest = request.JsonDeserialize<ReImportDocumentRequest>();
            projectReImportService.ReImport(reImportRequest).WriteTo(Context.Response);
        }

        [WebMethod, ScriptMethod(ResponseFormat = ResponseFormat.Json)]
        public void ReImportAssignment(string request)
        {
            var reImportRequest = request.JsonDeserialize<ReImportRequest>();
            projectReImportService.ReImport(reImportRequest).WriteTo(Context.Response);
        }
    }
}
