/*
 * Marks errors the caller may recover from. The public constructor uses a generic message, and the
 * protected one lets subclasses supply their own.
 */
using System;

namespace AldaLio.Connectors.Core.Exceptions
{
    public class RecoverableConnectorException : ConnectorException
    {
        public RecoverableConnectorException(Exception innerException) :
            base($"A recoverable error occurred.", innerException)
        {
        }

        protected RecoverableConnectorException(string message, Exception innerException) : base(message, innerException)
        {
        }
    }
}
