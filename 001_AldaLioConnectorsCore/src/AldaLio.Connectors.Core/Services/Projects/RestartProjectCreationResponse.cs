/*
 * Wraps a single mapped project as a response body.
 */
namespace AldaLio.Connectors.Core.Services.Projects
{
    public class RestartProjectCreationResponse
    {
        public Project Project { get; }

        public RestartProjectCreationResponse(Project project)
        {
            Project = project;
        }
    }
}
