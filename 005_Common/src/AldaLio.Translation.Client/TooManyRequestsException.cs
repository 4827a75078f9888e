using System;
using System.Runtime.Serialization;

namespace AldaLio.Translation.Client
{
	/// <summary>
	///     The exception is thrown when the server was not able to process a request because a number of performed requests exceeded the rate limit threshold.
	/// </summary>
	[Serializable]
	public class TooManyRequestsException : TranslationException
	{
		/// <summary>
		/// Comes from the service. It is set only through constructors or deserialization.
		/// </summary>
		private readonly TimeSpan remainingPeriod;

		/// <summary>
		///     Initializes a new instance of the <see cref="TooManyRequestsException"/> class and
		///	    sets the <see cref="Exception.Message"/> property of the new instance to its default value.
		/// </summary>
		/// <param name="remainingPeriod">
		///     The length of the delay until new requests will succeed.
		///		The value of remaining time must be always aquired from the service and cannot be set by client.
		/// </param>
		public TooManyRequestsException(TimeSpan remainingPeriod)
			: this(string.Format("Too many requests were performed in a limit window on behalf of a given account. This might indicate client library misuse. Wait {0} to perform more requests.", remainingPeriod), remainingPeriod)
		{

		}

		/// <summary>
		///     Initializes a new instance of the <see cref="TooManyRequestsException"/> class
		///     with a specified error message.
		/// </summary>
		/// <param name="message">
		///     The message that describes the error.
		/// </param>
		/// <param name="remainingPeriod">
		///     The length of the delay until new requests will succeed.
		///		The value of remaining time must be always aquired from the service and cannot be set by client.
		/// </param>
		public TooManyRequestsException(string message, TimeSpan remainingPeriod)
			: this(message, null, remainingPeriod)
		{

		}

		/// <summary>
		///     Initializes a new instance of the <see cref="TooManyRequestsException"/> class
		///     with a specified error message and a reference to the inner exception that
		///     is the cause of this exception.
		/// </summary>
		/// <param name="message">
		///     The message that describes the error.
		/// </param>
		/// <param name="innerException">
		///     The exception that caused the current exception.
		/// </param>
		/// <param name="remainingPeriod">
		///     The length of the delay until new requests will succeed.
		///		The value of remaining time must be always aquired from the service and cannot be set by client.
		/// </param>
		public TooManyRequestsException(string message, Exception innerException, TimeSpan remainingPeriod)
			: base(message, innerException)
		{
			this.remainingPeriod = remainingPeriod;
		}

		/// <summary>
		///     Initializes a new instance of the <see cref="TooManyRequestsException"/> class
		///     with serialized data.
		/// </summary>
		/// <param name="info">
		///     The <see cref="SerializationInfo"/> that holds the serialized object data about
		///     the exception being thrown.
		/// </param>
		/// <param name="context">
		///		The <see cref="StreamingContext"/> that contains contextual information about the
		///     source or destination.
		/// </param>
		protected TooManyRequestsException(SerializationInfo info, StreamingContext context)
			: base(info, context)
		{
			// The key must match the one written in GetObjectData, or deserialization throws.
			remainingPeriod = (TimeSpan)info.GetValue("RemainingPeriod", typeof(TimeSpan));
		}

		/// <summary>
		///     Returns the length of the delay until the request will succeed.
		/// </summary>
		public TimeSpan RemainingPeriod
		{
			get { return remainingPeriod; }
		}

		/// <summary>
		///     Sets the <see cref="SerializationInfo"/> with information about
		///     the exception.
		/// </summary>
		/// <param name="info">
		///     The <see cref="SerializationInfo"/> that holds the serialized object data about
		///     the exception being thrown.
		/// </param>
		/// <param name="context">
		///		The <see cref="StreamingContext"/> that contains contextual information about the
		///     source or destination.
		/// </param>
		public override void GetObjectData(SerializationInfo info, StreamingContext context)
		{
			// Written before the base data. The name must stay in step with the serialization
			// constructor.
			info.AddValue("RemainingPeriod", remainingPeriod);
			base.GetObjectData(info, context);
		}
	}
}
