/*
 * Exception whose message names the assignment, project and document ids of a delivered document
 * that could not be found.
 */
using System;

namespace AldaLio.Connectors.Core.Exceptions
{
    public class DeliveredDocumentWasNotFoundException : Exception
    {
        public DeliveredDocumentWasNotFoundException(int assignmentId, Guid projectId, int documentId)
            : base(string.Format($"Delivered document was not found. Assignment id {assignmentId}. Project id {projectId}. Document id {documentId}"))
        {
        }
    }
}
