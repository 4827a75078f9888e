/*
 * Re-imports translated content into an existing project, either a single document or a whole
 * assignment. Both public ReImport methods wrap a project-level call in a lambda and pass it to
 * one private ReImport. That private method validates the request, runs the call synchronously and
 * returns the freshly reloaded, mapped project. Validation problems become NotFound or BadRequest
 * responses. Exceptions from the re-import itself are logged with the request's ids and rethrown.
 */
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using AldaLio.Connectors.Core.Project;
using AldaLio.Connectors.Core.Repository;
using AldaLio.Connectors.Core.ErrorMessages;
using AldaLio.Connectors.Core.Services.Response;

namespace AldaLio.Connectors.Core.Services.Projects
{
    public class ProjectReImportService
    {
        private readonly IProjectRepository projectRepository;
        private readonly IProjectFieldsRepository projectFieldsRepository;
        private readonly IProjectMapper projectMapper;
        private readonly IDocumentImporter documentImporter;
        private readonly IUserManager userManager;
        private readonly IEnumerable<IPostReimportAction> postReimportActions;

        public ProjectReImportService(
            IProjectRepository projectRepository,
            IProjectFieldsRepository projectFieldsRepository,
            IProjectMapper projectMapper,
            IDocumentImporter documentImporter,
            IUserManager userManager,
            IEnumerable<IPostReimportAction> postReimportActions)
        {
            this.projectRepository = projectRepository;
            this.projectFieldsRepository = projectFieldsRepository;
            this.projectMapper = projectMapper;
            this.documentImporter = documentImporter;
            this.userManager = userManager;
            this.postReimportActions = postReimportActions;
        }

        /// <summary>
        /// Document-level variant: the lambda adds the document id, so only that document within
        /// the assignment is re-imported.
        /// </summary>
        public IResponse ReImport(ReImportDocumentRequest reImportRequest)
        {
            try
            {
                // The lambda passes every injected dependency to the project, so the project
                // object does the actual work.
                return this.ReImport(reImportRequest, project =>
                    project.ReImportDocument(
                        this.projectRepository,
                        this.projectFieldsRepository,
                        this.documentImporter,
                        this.userManager,
                        this.postReimportActions,
                        reImportRequest.DocumentId,
                        reImportRequest.AssignmentId,
                        reImportRequest.TargetLanguage));
            }
            catch (Exception e)
            {
                // Logs the document, assignment and project ids and the target language, so a
                // failed re-import can be traced to a specific item.
                var message = $"An error occurred while re-importing document." +
                              $"Document ID: {reImportRequest.DocumentId}; " +
                              $"Assignment ID: {reImportRequest.AssignmentId}; " +
                              $"Project ID: {reImportRequest.ProjectId}; " +
                              $"Target language: {reImportRequest.TargetLanguage}";
                ConnectorContext.Log.Error(message, e);
                throw;
            }
        }

        /// <summary>
        /// Shared validate-run-reload path for both re-import kinds. The project lookup comes
        /// first, so a missing project yields NotFound even when the target language is also blank.
        /// </summary>
        private IResponse ReImport(
            ReImportRequest reImportRequest,
            Func<IProject, Task> reImportFunction)
        {
            IProject project = this.projectRepository.FindProject(reImportRequest.ProjectId);

            if (project == null)
                return new NotFoundResponse();

            // An empty or whitespace-only target language is rejected before any re-import work
            // starts.
            if (string.IsNullOrWhiteSpace(reImportRequest.TargetLanguage))
                return new BadRequestResponse();

            // Blocks until the async re-import completes. GetAwaiter().GetResult() surfaces the
            // original exception, which the public callers log and rethrow.
            Task.Run(async () => await reImportFunction.Invoke(project)).GetAwaiter().GetResult();

            // The project is loaded again rather than reusing the earlier instance, so the
            // response reflects the state the re-import persisted.
            IProject updatedProject = this.projectRepository.FindProject(reImportRequest.ProjectId);
            return new OkResponse(this.projectMapper.MapProject(updatedProject));
        }

        /// <summary>
        /// Assignment-level variant: no document id is passed, so the whole assignment is
        /// re-imported for the target language.
        /// </summary>
        public IResponse ReImport(ReImportRequest reImportRequest)
        {
            try
            {
                return this
                    .ReImport(reImportRequest, project =>
                        project.ReImportAssignment(
                            this.projectRepository,
                            this.projectFieldsRepository,
                            this.documentImporter,
                            this.userManager,
                            this.postReimportActions,
                            reImportRequest.AssignmentId,
                            reImportRequest.TargetLanguage));
            }
            catch (Exception e)
            {
                var message = $"An error occurred while re-importing assignment." +
                              $"Assignment ID: {reImportRequest.AssignmentId}; " +
                              $"Project ID: {reImportRequest.ProjectId}; " +
                              $"Target language: {reImportRequest.TargetLanguage}";
                ConnectorContext.Log.Error(message, e);
                throw;
            }
        }
    }
}
