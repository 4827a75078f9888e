using System.Collections.Generic;
using System.Net.Http;
using System.Net.Http.Headers;
using System.Linq;
using System;
using System.Threading.Tasks;

namespace AldaLio.Translation.Client
{
	/// <summary>
	///     Represents an available type of terminology.
	/// </summary>
	public class Terminology
	{
		/// <summary>
		/// Id -1, kept apart from ids returned by the server.
		/// </summary>
		internal static readonly Terminology Unknown = new Terminology(-1, "Unknown");
		/// <summary>
		/// The list is fetched lazily and cached until its validity expires or ResetCache is
		/// called.
		/// </summary>
		private static readonly AsyncExpirableLazy<IReadOnlyList<Terminology>> ExpirableAvailableTerminologies = new AsyncExpirableLazy<IReadOnlyList<Terminology>>(GetAvailableTerminologiesAsync);
		private readonly int id;
		private readonly string name;

		/// <summary>
		/// Static field initializers run before this body, so the lazy exists when it is
		/// invalidated.
		/// </summary>
		static Terminology()
		{
			ResetCache();
		}

		internal Terminology(int id, string name)
		{
			this.id = id;
			this.name = name;
		}

		/// <summary>
		///     Gets a list of all terminologies supported.
		///     The answer to this function will be cached for at least <see cref="HttpResponseHeadersExtensions.ValidityPeriodToUse"/>.
		/// </summary>
		/// <returns>
		///     The list of all supported terminologies.
		/// </returns>
		/// <exception cref="TranslationException">
		///     Error occurred when communicating with the translation agency server:<br />
		///     - a network connectivity problem or a certain server-side failure has occurred (<see cref="ServiceNotAvailableException"/> is thrown in this case);<br />
		///     - the server reported an internal error during request processing (server replied with a status code from the HTTP 500 series, but not 503);<br />
		///     - some other error has occurred, <see cref="TranslationException.InnerException"/> might hold more information.
		/// </exception>
		/// <exception cref="TooManyRequestsException">
		///     The server was not able to process the request because the number of access requests were exceeded. The exception holds information about the length of the remaining delay period for new requests to succeed.
		/// </exception>
		public static Lazy<Task<IReadOnlyList<Terminology>>> AvailableTerminologies
		{
			// Each read returns the current lazy, which may be a fresh one after expiry or
			// invalidation.
			get { return ExpirableAvailableTerminologies.Value; }
		}

		/// <summary>
		///     Gets the identifier of the terminology.
		/// </summary>
		public int Id
		{
			get { return id; }
		}

		/// <summary>
		///     Gets the name of the terminology.
		/// </summary>
		public string Name
		{
			get { return name; }
		}

		internal static void ResetCache()
		{
			ExpirableAvailableTerminologies.Invalidate();
		}

		/// <summary>
		/// How long the list stays valid comes from the response headers.
		/// </summary>
		private static async Task<LimitedValidity<IReadOnlyList<Terminology>>> GetAvailableTerminologiesAsync()
		{
			try
			{
				var response = await Infrastructure.HttpClient.GetAsync("terminologies").ConfigureAwait(continueOnCapturedContext: false);
				response.HandleCommonErrors();

				// The reply is read as an array of contracts and mapped to public instances.
				var terminologies = await response.Content.ReadAsAsync<Contracts.Terminology[]>().ConfigureAwait(continueOnCapturedContext: false);

				return new LimitedValidity<IReadOnlyList<Terminology>>(
					terminologies.Select(a => new Terminology(a.Id, a.Name)).ToList(),
					response.Headers.DetectValidityTime());
			}
			catch (Exception e)
			{
				// There is no token here, so false is passed as the cancellation state.
				throw e.MapHttpClientException(false);
			}
		}
	}
}
