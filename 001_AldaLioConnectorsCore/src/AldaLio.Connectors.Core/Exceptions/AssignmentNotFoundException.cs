/*
 * Reports that an assignment ID is unknown to the translation agency, naming the assignment ID and
 * project ID in the message.
 */
namespace AldaLio.Connectors.Core.Exceptions
{
    public class AssignmentNotFoundException : ConnectorException
    {
        public AssignmentNotFoundException(int assignmentId, int projectId)
            : base(
                $"Assignment with ID {assignmentId} does not exist in the translation agency. Project ID {projectId}.")
        {
        }
    }
}
