using System;
using System.Runtime.Serialization;

namespace AldaLio.Translation.Client
{
	/// <summary>
	///     The exception that is thrown when the translation has canceled by the translation agency.
	/// </summary>
	[Serializable]
	public class TranslationCanceledException : TranslationException
	{
		/// <summary>
		///     Initializes a new instance of the <see cref="TranslationCanceledException"/> class.
		/// </summary>
		public TranslationCanceledException() : base("Translation was canceled by the translation agency.")
		{

		}

		/// <summary>
		///     Initializes a new instance of the <see cref="TranslationCanceledException"/> class
		///     with a specified error message.
		/// </summary>
		/// <param name="message">
		///     The message that describes the error.
		/// </param>
		public TranslationCanceledException(string message)
			: base(message)
		{

		}

		/// <summary>
		///     Initializes a new instance of the <see cref="TranslationCanceledException"/> class
		///     with a specified error message and a reference to the inner exception that
		///     is the cause of this exception.
		/// </summary>
		/// <param name="message">
		///     The message that describes the error.
		/// </param>
		/// <param name="innerException">
		///     The exception that caused the current exception.
		/// </param>
		public TranslationCanceledException(string message, Exception innerException)
			: base(message, innerException)
		{

		}

		/// <summary>
		///     Initializes a new instance of the <see cref="TranslationCanceledException"/> class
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
		protected TranslationCanceledException(SerializationInfo info, StreamingContext context)
			: base(info, context)
		{
		}
	}
}
