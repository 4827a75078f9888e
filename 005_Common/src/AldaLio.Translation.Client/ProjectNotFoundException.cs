using System;
using System.Runtime.Serialization;

namespace AldaLio.Translation.Client
{
	/// <summary>
	///     The exception that is thrown when translation project with a given ID is not found.
	/// </summary>
	[Serializable]
	public class ProjectNotFoundException : TranslationException
	{
		/// <summary>
		///     Initializes a new instance of <see cref="ProjectNotFoundException"/> class.
		/// </summary>
		public ProjectNotFoundException() : base("Project is not found.")
		{

		}

		/// <summary>
		///     Initializes a new instance of <see cref="ProjectNotFoundException"/> class
		///     with a specified error message.
		/// </summary>
		/// <param name="message">
		///     The message that describes the error.
		/// </param>
		public ProjectNotFoundException(string message)
			: base(message)
		{

		}

		/// <summary>
		///     Initializes a new instance of <see cref="ProjectNotFoundException"/> class
		///     with a specified error message and a reference to the inner exception that
		///     is the cause of this exception.
		/// </summary>
		/// <param name="message">
		///     The message that describes the error.
		/// </param>
		/// <param name="innerException">
		///     The exception that caused the current exception.
		/// </param>
		public ProjectNotFoundException(string message, Exception innerException)
			: base(message, innerException)
		{

		}

		/// <summary>
		///     Initializes a new instance of the <see cref="ProjectNotFoundException"/> class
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
		protected ProjectNotFoundException(SerializationInfo info, StreamingContext context)
			: base(info, context)
		{
		}
	}
}
