/*
 * Connector exception for a cancelled task. Its message is read from the English resources under
 * the class name.
 */
using System;
using AldaLio.Connectors.Core.ErrorMessages;
using System.Globalization;

namespace AldaLio.Connectors.Core.Exceptions
{
    public class CancelledTaskException : ConnectorException
    {
        public CancelledTaskException(Exception innerException) : base(ErrorMessages.ErrorMessages.ResourceManager.GetString(nameof(CancelledTaskException), new CultureInfo("en")), innerException)
        {
        }

        /// <summary>
        /// The key matches the resource name used in the constructor.
        /// </summary>
        public override string TranslationKey
        {
            get
            {
                return nameof(CancelledTaskException);
            }
        }
    }
}
