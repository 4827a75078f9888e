/*
 * Connector exception for an unauthorized-access failure. It carries the English resource message
 * stored under its own class name.
 */
using System;
using AldaLio.Connectors.Core.ErrorMessages;
using System.Globalization;

namespace AldaLio.Connectors.Core.Exceptions
{
    public class RejectedKeyException : ConnectorException
    {
        /// <summary>
        /// The culture is fixed to English, so the message ignores the current UI culture.
        /// </summary>
        public RejectedKeyException(Exception innerException) : base(ErrorMessages.ErrorMessages.ResourceManager.GetString(nameof(RejectedKeyException), new CultureInfo("en")), innerException)
        {

        }

        public override string TranslationKey
        {
            get
            {
                return nameof(RejectedKeyException);
            }
        }
    }
}
