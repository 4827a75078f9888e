/*
 * Connector-side counterpart of the client's ServiceNotAvailableException. It wraps that exception
 * and takes its message from the English resources under this class's name.
 */
using System;
using AldaLio.Connectors.Core.ErrorMessages;
using System.Globalization;

namespace AldaLio.Connectors.Core.Exceptions
{
    public class ServiceNotAvailableException : ConnectorException
    {
        public ServiceNotAvailableException(Exception innerException) : base(ErrorMessages.ErrorMessages.ResourceManager.GetString(nameof(ServiceNotAvailableException), new CultureInfo("en")), innerException)
        {

        }

        /// <summary>
        /// Exposes that same class name as the key.
        /// </summary>
        public override string TranslationKey
        {
            get
            {
                return nameof(ServiceNotAvailableException);
            }
        }
    }
}
