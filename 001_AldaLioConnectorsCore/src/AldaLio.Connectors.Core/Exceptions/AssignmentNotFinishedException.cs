/*
 * Raised when a delivered document is requested before its assignment is finished. The message
 * carries the assignment ID, project ID and status, and Status keeps the status for callers to
 * inspect.
 */
using AldaLio.Translation.Client;

namespace AldaLio.Connectors.Core.Exceptions
{
    public class AssignmentNotFinishedException : ConnectorException
    {
        public AssignmentStatus Status { get; }

        public AssignmentNotFinishedException(int assignmentId, string projectId, AssignmentStatus status)
            : base(
                $"Cannot access the delivered document of unfinished assignment. Assignment id {assignmentId}. Project id {projectId}. Status {status}")
        {
            Status = status;
        }
    }
}
