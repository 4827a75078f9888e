/*
 * Retries creation of a project whose earlier creation attempt failed. A project being created is
 * looked up first as a temporary project; only one with Failed status is retried. After the retry,
 * the response prefers the finished project and falls back to the temporary one. When no temporary
 * project exists, the id is checked against finished projects, so restarting an already completed
 * project still returns it with an Ok response. Exceptions are logged and rethrown.
 */
using AldaLio.Connectors.Core.ErrorMessages;
using System;
using System.Threading.Tasks;
using AldaLio.Connectors.Core.Api;
using AldaLio.Connectors.Core.Project;
using AldaLio.Connectors.Core.Repository;
using AldaLio.Connectors.Core.Services.Response;

namespace AldaLio.Connectors.Core.Services.Projects
{
    public class ProjectRestartService
    {
        private readonly IProjectRepository projectRepository;
        private readonly IProjectFieldsRepository projectFieldsRepository;
        private readonly IProjectMapper projectMapper;
        private readonly IApiManager apiManager;
        private readonly IAssignmentFactory assignmentFactory;
        private readonly IDocumentOrderingStrategy documentOrderingStrategy;

        public ProjectRestartService(
            IProjectRepository projectRepository,
            IProjectFieldsRepository projectFieldsRepository,
            IProjectMapper projectMapper,
            IApiManager apiManager,
            IAssignmentFactory assignmentFactory,
            IDocumentOrderingStrategy documentOrderingStrategy)
        {
            this.projectRepository = projectRepository;
            this.projectFieldsRepository = projectFieldsRepository;
            this.projectMapper = projectMapper;
            this.apiManager = apiManager;
            this.assignmentFactory = assignmentFactory;
            this.documentOrderingStrategy = documentOrderingStrategy;
        }

        /// <summary>
        /// Returns NotFound, PreconditionFailed or Ok. Only a temporary project whose status is
        /// Failed is retried.
        /// </summary>
        public IResponse RestartProjectCreation(Guid projectId)
        {
            try
            {
                ITemporaryProject failedProject = this.projectRepository.FindTemporaryProject(projectId);
                // A missing temporary project may mean creation already completed, so the finished
                // project is tried before reporting NotFound.
                if (failedProject == null)
                    return MissingTemporaryProjectResponse(projectId);

                // Any status other than Failed is refused with the already-created message, so a
                // creation in progress or finished is not started twice.
                if (failedProject.Status != TemporaryProjectStatus.Failed)
                {
                    var error = new ErrorInformation(ErrorMessages.ErrorMessages.projectAlreadyCreated);
                    return new PreconditionFailedResponse(error);
                }

                // Blocks until the retry finishes. GetAwaiter().GetResult() rethrows the original
                // exception into the catch below.
                Task.Run(async () => await failedProject.RetryProjectCreation(
                    this.projectRepository,
                    this.projectFieldsRepository,
                    this.apiManager,
                    this.assignmentFactory,
                    this.documentOrderingStrategy))
                    .GetAwaiter().GetResult();
                // The outcome is re-read after the retry rather than inferred from the temporary
                // project held here.
                return RestartCreationResponse(GetRestartResult(projectId));
            }
            catch (Exception e)
            {
                ConnectorContext.Log.Error("Error while restaring project creation.", e);
                throw;
            }
        }

        /// <summary>
        /// Ok with the mapped project when it exists under this id; otherwise NotFound with the
        /// project-not-found message.
        /// </summary>
        private IResponse MissingTemporaryProjectResponse(Guid projectId)
        {
            IProject project = this.projectRepository.FindProject(projectId);
            if (project == null)
                return new NotFoundResponse(new ErrorInformation(ErrorMessages.ErrorMessages.projectNotFound));
            return RestartCreationResponse(this.projectMapper.MapProject(project));
        }

        private static IResponse RestartCreationResponse(Project project)
        {
            return new OkResponse(new RestartProjectCreationResponse(project));
        }

        /// <summary>
        /// Prefers the created project. If the retry did not produce one, it maps the temporary
        /// project instead, so the caller still gets its current state.
        /// </summary>
        private Project GetRestartResult(Guid projectId)
        {
            var createdProject = this.projectRepository.FindProject(projectId);
            if (createdProject != null)
                return this.projectMapper.MapProject(createdProject);
            var temporaryProject = this.projectRepository.FindTemporaryProject(projectId);
            return this.projectMapper.MapProject(temporaryProject);
        }
    }
}
