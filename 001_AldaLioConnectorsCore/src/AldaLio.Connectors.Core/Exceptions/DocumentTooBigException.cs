/*
 * Connector counterpart of the client's DocumentTooBigException, produced by Api2GExceptionMapper
 * with a resource message.
 */
using System;

namespace AldaLio.Connectors.Core.Exceptions
{
    public class DocumentTooBigException : ConnectorException
    {
        public DocumentTooBigException(Exception innerException) : base(ErrorMessages.ErrorMessages.documentTooBig, innerException)
        {
        }
    }
}
