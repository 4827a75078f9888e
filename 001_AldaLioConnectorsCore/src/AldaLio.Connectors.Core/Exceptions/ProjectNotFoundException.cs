/*
 * Connector counterpart of the client's ProjectNotFoundException, wrapping it with a resource
 * message.
 */
using System;

namespace AldaLio.Connectors.Core.Exceptions
{
    public class ProjectNotFoundException : ConnectorException
    {
        public ProjectNotFoundException(Exception innerException) : base(ErrorMessages.ErrorMessages.projectNotFound, innerException)
        {
        }
    }
}
