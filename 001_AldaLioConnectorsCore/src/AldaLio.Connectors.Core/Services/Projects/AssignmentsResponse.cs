/*
 * Wraps the assignment array for serialization; the array is stored as given.
 */
namespace AldaLio.Connectors.Core.Services.Projects {
    public class AssignmentsResponse {
        public AssignmentsResponse(Assignment[] assignments) {
            this.Assignments = assignments;
        }

        public Assignment[] Assignments { get; }
    }
}
