using System;
using System.Runtime.Serialization;

namespace AldaLio.Translation.Client
{
	/// <summary>
	///     The exception that is thrown when the translation agency services are not available
	///     or are not operating as expected.
	/// </summary>
	[Serializable]
	public class ServiceNotAvailableException : TranslationException
	{
		/// <summary>
		///     Initializes a new instance of <see cref="ServiceNotAvailableException"/> class.
		/// </summary>
		public ServiceNotAvailableException() : base("Translation agency services are not available.")
		{

		}

		/// <summary>
		///     Initializes a new instance of <see cref="ServiceNotAvailableException"/> class
		///     with a specified error message.
		/// </summary>
		/// <param name="message">
		///     The message that describes the error.
		/// </param>
		public ServiceNotAvailableException(string message)
			: base(message)
		{

		}

		/// <summary>
		///     Initializes a new instance of <see cref="ServiceNotAvailableException"/> class
		///     with a specified error message and a reference to the inner exception that
		///     is the cause of this exception.
		/// </summary>
		/// <param name="message">
		///     The message that describes the error.
		/// </param>
		/// <param name="innerException">
		///     The exception that caused the current exception.
		/// </param>
		public ServiceNotAvailableException(string message, Exception innerException)
			: base(message, innerException)
		{

		}

		/// <summary>
		///     Initializes a new instance of the <see cref="ServiceNotAvailableException"/> class
		///     with serialized data.
		/// </summary>
		/// <param name="info">
		///     The <see cref="SerializationInfo"/> that holds the serialized object data about
		///     the exception being thrown.
		/// </param>
		/// <param name="context">
		///     The <see cref="StreamingContext"/> that contains contextual information about the
		///     source or destination.
		/// </param>
		protected ServiceNotAvailableException(SerializationInfo info, StreamingContext context)
			: base(info, context)
		{

		}
	}
}
