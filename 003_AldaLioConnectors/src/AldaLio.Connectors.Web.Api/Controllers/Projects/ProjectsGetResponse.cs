/*
 * Wraps mapped projects for the response body, and the constructor copies the sequence into an
 * array, so later changes to the source are not seen.
 */
using System.Collections.Generic;
using System.Linq;

namespace AldaLio.Connectors.Web.Api.Controllers.Projects
{
    public class ProjectsGetResponse
    {
        public IReadOnlyCollection<object> Projects { get; }

        public ProjectsGetResponse(IEnumerable<object> projects)
        {
            this.Projects = projects.ToArray();
        }
    }
}
