using System;
using System.Runtime.Serialization;

namespace AldaLio.Translation.Client {
    /// <summary>
    /// An exception thrown when a document was too large for the translation agency to accept
    /// </summary>
    [Serializable]
    public class DocumentTooBigException : TranslationException {
        /// <summary>
        /// Initializes a new instance of the <see cref="DocumentTooBigException"/> class with a default error message.
        /// </summary>
        public DocumentTooBigException ()
            : base ("The document is too big.") { }
        /// <summary>
        /// Initializes a new instance of the <see cref="DocumentTooBigException"/> class with a specified error message.
        /// </summary>
        /// <param name="message">A message describing the error.</param>
        public DocumentTooBigException (string message)
            : base (message) { }
        /// <summary>
        /// Initializes a new instance of the <see cref="DocumentTooBigException"/> class with a specified error message and inner exception.
        /// </summary>
        /// <param name="message">A message describing the error.</param>
        /// <param name="innerException">The exception that caused the current exception.</param>
        public DocumentTooBigException (string message, Exception innerException)
            : base (message, innerException) { }
        /// <summary>
        /// Initializes a new instance of the <see cref="DocumentTooBigException"/> class with serialized data.
        /// </summary>
        /// <param name="info">The System.Runtime.Serialization.SerializationInfo that holds the serialized object data about the exception being thrown.</param>
        /// <param name="context">The System.Runtime.Serialization.StreamingContext that contains contextual information about the source or destination.</param>
        protected DocumentTooBigException (SerializationInfo info, StreamingContext context)
            : base (info, context) { }
    }
}
