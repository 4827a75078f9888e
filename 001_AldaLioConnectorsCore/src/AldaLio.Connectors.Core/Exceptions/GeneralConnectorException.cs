/*
 * Fallback wrapper for unexpected errors. The one-argument constructor supplies a generic support
 * message, while the two-argument one lets callers such as FieldImporter give their own.
 */
using System;

namespace AldaLio.Connectors.Core.Exceptions
{
    public class GeneralConnectorException : ConnectorException
    {
        public GeneralConnectorException(Exception innerException) : this(
            "An unexpected error occurred. Please contact connector support.",
            innerException)
        {
        }

        public GeneralConnectorException(string message, Exception inner) : base(message, inner)
        {
        }
    }
}
