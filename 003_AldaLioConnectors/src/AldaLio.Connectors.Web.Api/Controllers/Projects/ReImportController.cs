/*
 * Handles a PUT that re-imports one document of a project assignment and returns the updated
 * project. The project is found by id, then the assignment by CynevexId within it. The re-import
 * itself is delegated to the project, which receives the repositories, importer, user manager and
 * post-reimport actions that this controller was given. The class attributes add the shared
 * authorization, camelCase JSON formatting and the aldalio/api/projects route prefix.
 */
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using System.Web.Http;
using AldaLio.Connectors.Core;
using AldaLio.Connectors.Core.Project;
using AldaLio.Connectors.Core.Repository;
using AldaLio.Connectors.Core.Services.Projects;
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
        private readonly IProjectFieldsRepository projectFieldsRepository;
        private readonly IUserManager userManager;
        private readonly IEnumerable<IPostReimportAction> postReimportActions;

        public ReImportController(IProjectRepository projectRepository, IProjectMapper projectMapper, IDocumentImporter documentImporter,
            IProjectFieldsRepository projectFieldsRepository, IUserManager userManager, IEnumerable<IPostReimportAction> postReimportActions)
        {
            this.projectRepository = projectRepository;
            this.projectMapper = projectMapper;
            this.documentImporter = documentImporter;
            this.projectFieldsRepository = projectFieldsRepository;
            this.userManager = userManager;
            this.postReimportActions = postReimportActions;
        }

        /// <summary>
        /// The full route is
        /// aldalio/api/projects/{projectId}/assignments/{assignmentId}/documents/{documentId}; the
        /// three ids bind from the URI into ReImportRequest, and ValidateModelState answers 400
        /// before this method runs if binding fails.
        /// </summary>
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

            // AssignmentId is matched against CynevexId; an unknown project or assignment returns
            // 404 before anything is re-imported.
            var assignment = project.Assignments.FirstOrDefault(projectAssignment => projectAssignment.CynevexId == reImportRequest.AssignmentId);
            if (assignment == null)
            {
                return NotFound();
            }

            await project.ReImportDocument(projectRepository, projectFieldsRepository, documentImporter, userManager, postReimportActions, reImportRequest.DocumentId, reImportRequest.AssignmentId,
                                                assignment.TargetLanguageMapping.CmsLanguage.Name);

            // The project is read again after the re-import, so the response is built from what
            // the repository returns now rather than from the instance loaded earlier.
            var refreshedProject = projectRepository.FindProject(reImportRequest.ProjectId);
            var cynevexProject = projectMapper.MapProject(refreshedProject);
            return Ok(cynevexProject);
        }
    }
}
