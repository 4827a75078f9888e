/*
 * Reports a missing delivered document, naming the assignment, project and document IDs. Here the
 * project ID is a Guid.
 */
using System;

namespace AldaLio.Connectors.Core.Exceptions
{
    public class DocumentNotFoundException : ConnectorException
    {
        public DocumentNotFoundException(int assignmentId, Guid projectId, int documentId)
            : base(
                $"The document was not found. Assignment ID {assignmentId}. Project ID {projectId}. Document ID {documentId}")
        {
        }
    }
}
