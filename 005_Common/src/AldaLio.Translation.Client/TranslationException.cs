using System;
using System.Runtime.Serialization;

namespace AldaLio.Translation.Client
{
	/// <summary>
	///     Base type for <see cref="Exception">exceptions</see> thrown while communicating with the Translation Gateway.
	/// </summary>
	[Serializable]
	public class TranslationException : Exception
	{
		/// <summary>
		///     Initializes a new instance of the <see cref="TranslationException"/> class.
		/// </summary>
		public TranslationException() : base("Error occurred during communication with the translation agency.")
		{

		}

		/// <summary>
		///     Initializes a new instance of the <see cref="TranslationException"/> class
		///     with a specified error message.
		/// </summary>
		/// <param name="message">
		///     The message that describes the error.
		/// </param>
		public TranslationException(string message)
			: base(message)
		{

		}

		/// <summary>
		///     Initializes a new instance of the <see cref="TranslationException"/> class
		///     with a specified error message and a reference to the inner exception that
		///     is the cause of this exception.
		/// </summary>
		/// <param name="message">
		///     The message that describes the error.
		/// </param>
		/// <param name="innerException">
		///     The exception that caused the current exception.
		/// </param>
		public TranslationException(string message, Exception innerException)
			: base(message, innerException)
		{

		}

		/// <summary>
		///     Initializes a new instance of the <see cref="TranslationException"/> class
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
		protected TranslationException(SerializationInfo info, StreamingContext context)
			: base(info, context)
		{
		}
	}
}
