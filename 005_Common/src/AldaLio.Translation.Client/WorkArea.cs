using System.Collections.Generic;
using System.Linq;
using System.Net.Http;
using System.Threading.Tasks;
using System;

namespace AldaLio.Translation.Client
{
	/// <summary>
	///     Represents an available work area.
	/// </summary>
	public class WorkArea
	{
		/// <summary>
		///     Gets the represenation of an empty work area - without any additional work area characteristics.
		/// </summary>
		public static readonly WorkArea Empty = new WorkArea(-1, "Empty");
		/// <summary>
		/// Shares id -1 with Empty. The two can be told apart only by reference.
		/// </summary>
		internal static readonly WorkArea Unknown = new WorkArea(-1, "Unknown");

		/// <summary>
		/// Fetched lazily and cached until the validity from the response headers expires.
		/// </summary>
		private static readonly AsyncExpirableLazy<IReadOnlyList<WorkArea>> ExpirableSupportedWorkAreas = new AsyncExpirableLazy<IReadOnlyList<WorkArea>>(GetSupportedWorkAreasAsync);
		private readonly int id;
		private readonly string name;

		private WorkArea(int id, string name)
		{
			this.id = id;
			this.name = name;
		}

		/// <summary>
		///     Gets a list of all work areas supported.
		///     The answer to this function will be cached for at least <see cref="HttpResponseHeadersExtensions.ValidityPeriodToUse"/>.
		/// </summary>
		/// <returns>
		///     The list of all supported work areas.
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
		public static Lazy<Task<IReadOnlyList<WorkArea>>> SupportedWorkAreas
		{
			// Each read returns the current lazy, which may be a fresh one after expiry.
			get { return ExpirableSupportedWorkAreas.Value; }
		}

		/// <summary>
		///     Gets the identifier of the work area.
		/// </summary>
		public int Id
		{
			get { return id; }
		}

		/// <summary>
		///     Gets the name of the work area.
		/// </summary>
		public string Name
		{
			get { return name; }
		}

		/// <summary>
		/// Work areas are built only from the server reply, through the private constructor.
		/// </summary>
		private static async Task<LimitedValidity<IReadOnlyList<WorkArea>>> GetSupportedWorkAreasAsync()
		{
			try
			{
				// A relative path, resolved against the HTTP client's base address.
				var response = await Infrastructure.HttpClient.GetAsync("workareas").ConfigureAwait(continueOnCapturedContext: false);
				response.HandleCommonErrors();

				var workAreas = await response.Content.ReadAsAsync<Contracts.WorkArea[]>().ConfigureAwait(continueOnCapturedContext: false);

				return new LimitedValidity<IReadOnlyList<WorkArea>>(
					workAreas.Select(wa => new WorkArea(wa.Id, wa.Name)).ToList(),
					response.Headers.DetectValidityTime());
			}
			catch (Exception e)
			{
				// No token is involved, so false is passed as the cancellation state. Every
				// failure is mapped, including those from HandleCommonErrors.
				throw e.MapHttpClientException(false);
			}
		}
	}
}
