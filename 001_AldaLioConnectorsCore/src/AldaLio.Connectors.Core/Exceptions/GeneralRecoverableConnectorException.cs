/*
 * Recoverable connector error that wraps any inner exception with a fixed support message and the
 * translation key generalError.
 */
using System;

namespace AldaLio.Connectors.Core.Exceptions
{
    public class GeneralRecoverableConnectorException : RecoverableConnectorException
    {
        public GeneralRecoverableConnectorException(Exception innerException) : base("An error occurred. Please contact connector support.", innerException)
        {
        }

        public override string TranslationKey => "generalError";
    }
}
