using System.Linq;
using System.Threading.Tasks;
using System.Web.Http;
using AldaLio.Connectors.Core.Project;
using AldaLio.Connectors.Core.Repository;
using AldaLio.Connectors.Web.Api.Filters;

namespace AldaLio.Connectors.Web.Api.Controllers.Projects
{
    [ConnectorApiAuthorize]
    [ConnectorApiFormatter]
    [ConnectorApiEndpoint("projects")]
    public class ReImportController : ApiController
    {
        private readonly IProjectRepository projectRepository;
        private readonly IProjectMapper projectMapper;
        private readonly IDocumentImporter documentImporter;

        public ReImportController(IProjectRepository projectRepository, IProjectMapper projectMapper, IDocumentImporter documentImporter)
        {
            this.projectRepository = projectRepository;
            this.projectMapper = projectMapper;
            this.documentImporter = documentImporter;
        }

        [HttpPut]
        [Route("{projectId}/assignments/{assignmentId}/documents/{documentId}")]
        [ValidateModelState]
        public async Task<IHttpActionResult> ReImportAsync([FromUri] ReImportRequest reImportRequest)
        {
            var project = projectRepository.FindProject(reImportRequest.ProjectId);
            if (project == null)
            {
                return NotFound();
            }

            var assignment = project.Assignments.FirstOrDefault(projectAssignment => projectAssignment.CynevexId == reImportRequest.AssignmentId);
            if (assignment == null)
            {
                return NotFound();
            }

            await project.ReimportDocumentAsync(projectRepository, documentImporter, reImportRequest.DocumentId, reImportRequest.AssignmentId,
                                                assignment.TargetLanguageMapping.CmsLanguage.Name);

            var refreshedProject = projectRepository.FindProject(reImportRequest.ProjectId);
            var cynevexProject = projectMapper.MapProject(refreshedProject);
            return Ok(cynevexProject);
        }
    }
}
