/*
 * Abstract base of the connector's error types. Subclasses supply the message and optionally an
 * inner exception, and may override TranslationKey, which defaults to null.
 */
using System;

namespace AldaLio.Connectors.Core.Exceptions
{
    public abstract class ConnectorException : Exception
    {
        protected ConnectorException(string message) : base(message)
        {
        }

        protected ConnectorException(string message, Exception innerException) : base(message, innerException)
        {
        }

        public virtual string TranslationKey => null;
    }
}
