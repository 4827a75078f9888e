using System;
using AldaLio.Connectors.Core.ErrorMessages;

namespace AldaLio.Connectors.Core.Exceptions
{
    /// <summary>
    /// Exception thrown when a translation is cancelled unexpectedly.
    /// </summary>
    /// <seealso cref="AldaLio.Connectors.Core.ConnectorException" />
    public class TranslationCancelledException : ConnectorException
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="TranslationCancelledException"/> class.
        /// </summary>
        /// <param name="innerException">The inner exception.</param>
        public TranslationCancelledException(Exception innerException) 
			: base(ErrorMessages.ErrorMessages.assignmentCancelled, innerException)
        {
        }
    }
}
