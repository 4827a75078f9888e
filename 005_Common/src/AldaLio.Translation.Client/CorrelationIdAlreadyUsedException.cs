using System;
using System.Net.Http;
using System.Net.Http.Headers;
using System.Runtime.Serialization;

namespace AldaLio.Translation.Client
{
	/// <summary>
	/// The exception can be thrown when user is trying to create a project with
	/// a correlation ID string that has already been used for another project.
	/// </summary>
	[Serializable]
	public class CorrelationIdAlreadyUsedException : TranslationException
	{
		/// <summary>
		/// <inheritdoc />
		/// </summary>
		public CorrelationIdAlreadyUsedException()
			: base("Such correlation ID has been already chosen for another project. Correlation ID must be unique.")
		{
		}

		/// <summary>
		/// <inheritdoc />
		/// </summary>
		public CorrelationIdAlreadyUsedException(string message)
			: base(message)
		{
		}

		/// <summary>
		/// <inheritdoc />
		/// </summary>
		public CorrelationIdAlreadyUsedException(string message, Exception innerException)
			: base(message, innerException)
		{
		}

		/// <summary>
		/// <inheritdoc />
		/// </summary>
		protected CorrelationIdAlreadyUsedException(SerializationInfo info, StreamingContext context)
			: base(info, context)
		{
		}
	}
}
