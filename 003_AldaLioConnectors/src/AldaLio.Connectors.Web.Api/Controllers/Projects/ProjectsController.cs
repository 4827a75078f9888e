/*
 * Serves the projects overview through Web API. The in-progress route combines temporary projects
 * with core projects taken from the repository. The completed route lists the finished ones, and
 * both routes wrap the mapper's output in a ProjectsGetResponse.
 */
using System.Web.Http;
using AldaLio.Connectors.Core.Configuration;
using AldaLio.Connectors.Core.Repository;
using AldaLio.Connectors.Core.Services.Projects;

namespace AldaLio.Connectors.Web.Api.Controllers.Projects
{
    [ConnectorApiAuthorize]
    [ConnectorApiFormatter]
    [ConnectorApiEndpoint("projects")]
    public class ProjectsController : ApiController
    {
        private readonly IProjectRepository projectRepository;
        private readonly IProjectMapper projectMapper;

        public ProjectsController(
            IFeatureToggles featureToggles,
            IProjectRepository projectRepository,
            IProjectMapper projectMapper)
        {
            // Construction throws when the new projects overview toggle is off, so no controller
            // is created and neither action runs.
            if (!featureToggles.IsNewProjectsOverviewEnabled)
            {
                throw new System.InvalidOperationException("Feature is disabled.");
            }

            this.projectRepository = projectRepository;
            this.projectMapper = projectMapper;
        }

        [Route("in-progress")]
        public IHttpActionResult GetProjectsInProgress()
        {
            var temporaryProjects = projectRepository.GetAllTemporaryProjects();
            var projects = projectRepository.GetProjectsInProgress();
            // In the mapped list, temporary projects come first, followed by the core projects
            // that are translating.
            var mapedProjects = projectMapper.MapProjectsInProgress(temporaryProjects, projects);

            return Ok(new ProjectsGetResponse(mapedProjects));
        }

        [Route("completed")]
        public IHttpActionResult GetCompletedProjects()
        {
            var completedProjects = projectRepository.GetCompletedProjects();
            var mappedProjects = projectMapper.MapCompletedProjects(completedProjects);

            return Ok(new ProjectsGetResponse(mappedProjects));
        }
    }
}
