/*
 * Connector exception for a cancelled translation. Its message comes from the English resources,
 * stored under this class's name.
 */
using System;
using AldaLio.Connectors.Core.ErrorMessages;
using System.Globalization;

namespace AldaLio.Connectors.Core.Exceptions
{
    public class AssignmentCancelledException : ConnectorException
    {
        public AssignmentCancelledException(Exception innerException) : base(ErrorMessages.ErrorMessages.ResourceManager.GetString(nameof(AssignmentCancelledException), new CultureInfo("en")), innerException)
        {

        }

        /// <summary>
        /// Returns the same name that the constructor uses as the resource key for the message.
        /// </summary>
        public override string TranslationKey
        {
            get
            {
                return nameof(AssignmentCancelledException);
            }
        }
    }
}
