/*
 * Recoverable error that Api2GExceptionMapper produces from the client's
 * ServiceNotAvailableException, with a resource message.
 */
using System;

namespace AldaLio.Connectors.Core.Exceptions
{
    public class TranslationAgencyNotAvailableException : RecoverableConnectorException
    {
        public TranslationAgencyNotAvailableException(Exception innerException) : base(ErrorMessages.ErrorMessages.translationAgencyNotAvailable, innerException)
        {
        }
    }
}
