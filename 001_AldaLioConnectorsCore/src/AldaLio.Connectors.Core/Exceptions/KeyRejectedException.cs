/*
 * Recoverable error for a rejected key. Api2GExceptionMapper maps the client's
 * UnauthorizedAccessException to it.
 */
using System;

namespace AldaLio.Connectors.Core.Exceptions
{
    public class KeyRejectedException : RecoverableConnectorException
    {
        public KeyRejectedException(Exception innerException) : base(ErrorMessages.ErrorMessages.keyRejected, innerException)
        {
        }
    }
}
