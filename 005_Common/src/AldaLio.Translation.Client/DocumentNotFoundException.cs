using System;
using System.Runtime.Serialization;

namespace AldaLio.Translation.Client {
    /// <summary>
    /// An exception thrown when a document does not exist.
    /// </summary>
    [Serializable]
    public class DocumentNotFoundException : TranslationException {
        /// <summary>
        /// Initializes a new instance of the <see cref="DocumentNotFoundException"/> class with a default error message.
        /// </summary>
        public DocumentNotFoundException ()
            : base ("Document is not found.") { }
        /// <summary>
        /// Initializes a new instance of the <see cref="DocumentNotFoundException"/> class with a specified error message.
        /// </summary>
        /// <param name="message">A message describing the error.</param>
        public DocumentNotFoundException (string message)
            : base (message) { }
        /// <summary>
        /// Initializes a new instance of the <see cref="DocumentNotFoundException"/> class with a specified error message and inner exception.
        /// </summary>
        /// <param name="message">A message describing the error.</param>
        /// <param name="innerException">The exception that caused the current exception.</param>
        public DocumentNotFoundException (string message, Exception innerException)
            : base (message, innerException) { }
        /// <summary>
        /// Initializes a new instance of the <see cref="DocumentNotFoundException"/> class with serialized data.
        /// </summary>
        /// <param name="info">The System.Runtime.Serialization.SerializationInfo that holds the serialized object data about the exception being thrown.</param>
        /// <param name="context">The System.Runtime.Serialization.StreamingContext that contains contextual information about the source or destination.</param>
        protected DocumentNotFoundException (SerializationInfo info, StreamingContext context)
            : base (info, context) { }
    }
}
