/*
 * Holds project summaries in an array copied from the given sequence at construction, which also
 * runs any deferred query.
 */
namespace AldaLio.Connectors.Core.Services.Projects {
    using System.Collections.Generic;
    using System.Linq;

    public class ProjectInfoResponse {
        public ProjectInfoResponse(IEnumerable<ProjectInfo> projects) {
            this.Projects = projects.ToArray();
        }

        public IReadOnlyCollection<ProjectInfo> Projects { get; }
    }
}
