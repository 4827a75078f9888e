using AldaLio.Translation.Client.Contracts;
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Net.Http;
using System.Threading;
using System.Threading.Tasks;

namespace AldaLio.Translation.Client
{
	/// <summary>
	///     Provides statistics on used data and available data for the vendor host.
	/// </summary>
	/// <remarks>
	///     According to the Translation Agency System, the statistics shall always be sent at least once every day, at least for all languages.
	///     If no data are available in a language, state 0 available items and if no items have been used, send 0 items.
	///     Also if deliveries have been canceled, the data of this might also need to be deducted.
	///     If statistics are already sent , only changes need to be sent , e.g. update the number of items.
	///     Statistics are used by Translation Agency operations to monitor usage and alert hosts when limits are about to expire.
	/// </remarks>
	public class Statistics
	{
		/// <summary>
		/// Upper bound for the translated count of every language added.
		/// </summary>
		private readonly int totalItems;

		/// <summary>
		/// Set only after a successful send. A report that fails or is canceled can be sent again
		/// from the same instance.
		/// </summary>
		private bool reported;
		/// <summary>
		/// Languages are appended in call order. Duplicate languages are not merged.
		/// </summary>
		private List<LanguageStatistics> languages = new List<LanguageStatistics>();

		/// <summary>
		///     Initializes an instance of <see cref="Statistics"/> class.
		/// </summary>
		/// <param name="totalItems">
		///     Total number of data available.
		/// </param>
		/// <exception cref="ArgumentOutOfRangeException">
		///     <paramref name="totalItems"/> is negative.
		/// </exception>
		public Statistics(int totalItems)
		{
			// Zero is allowed. After that, every Add with a translated count above zero is
			// rejected.
			if (totalItems < 0)
				throw new ArgumentOutOfRangeException("totalItems", "The total number of data cannot be negative.");

			this.totalItems = totalItems;
		}

		/// <summary>
		///     Adds information about associated data.
		/// </summary>
		/// <param name="language">
		///     Language associated with the data.
		/// </param>
		/// <param name="translatedItems">
		///     Number of items in this language that have been translated.
		/// </param>
		/// <exception cref="ArgumentNullException">
		///     <paramref name="language"/> is <see langword="null"/>.
		/// </exception>
		/// <exception cref="ArgumentException">
		///     <paramref name="language"/> language is not registered for the associated translation project.
		/// </exception>
		/// <exception cref="ArgumentOutOfRangeException">
		///     <paramref name="translatedItems"/> is negative or greater than the total number of available data.
		///     This overload allows you to specify only the number of translated data.
		/// </exception>
		public void Add(CultureInfo language, int translatedItems)
		{
			// Traffic passes as null, so no value is sent for it.
			Add(language, translatedItems, traffic: null);
		}

		/// <summary>
		///     Adds information about associated and used data.
		/// </summary>
		/// <param name="language">
		///     Language associated with the data.
		/// </param>
		/// <param name="translatedItems">
		///     Number of items in this language that have been translated.
		/// </param>
		/// <param name="traffic">
		///     Number of used mega bytes.
		/// </param>
		/// <exception cref="ArgumentNullException">
		///     <paramref name="language"/> is <see langword="null"/>.
		/// </exception>
		/// <exception cref="ArgumentException">
		///     <paramref name="language"/> language is not registered for the associated translation project.
		/// </exception>
		/// <exception cref="ArgumentOutOfRangeException">
		///     <paramref name="translatedItems"/> is negative or greater than the total number of available data.
		///     <br/><paramref name="traffic"/> is negative.
		///     This overload allows you to specify both the number of translated and available data.
		/// </exception>
		public void Add(CultureInfo language, int translatedItems, int traffic)
		{
			Add(language, translatedItems, traffic: new int?(traffic));
		}

		/// <summary>
		///     Sends the statistics to the server.
		/// </summary>
		/// <returns>
		///     Asynchronous task that was started to perform the call.
		/// </returns>
		/// <exception cref="InvalidOperationException">
		///     Statistics was already reported. A new instance of the class must be created for next snapshot.
		/// </exception>
		/// <exception cref="TranslationException">
		///     Error occurred when communicating with the translation agency server:<br />
		///     - a network connectivity problem or a certain server-side failure has occurred (<see cref="ServiceNotAvailableException"/> is thrown in this case);<br />
		///     - the server reported an internal error during request processing (server replied with a status code from the HTTP 500 series, but not 503);<br />
		///     - some other error has occurred, <see cref="TranslationException.InnerException"/> might hold more information.
		/// </exception>
		public Task ReportAsync()
		{
			return ReportAsync(CancellationToken.None);
		}

		/// <summary>
		///     Sends the statistics to the server.
		/// </summary>
		/// <param name="cancellationToken">
		///     Instance of a cancellation token to use where necessary.
		/// </param>
		/// <returns>
		///     Asynchronous task that was started to perform the call.
		/// </returns>
		/// <exception cref="InvalidOperationException">
		///     Statistics was already reported. A new instance of the class must be created for next snapshot.
		/// </exception>
		/// <exception cref="TranslationException">
		///     Error occurred when communicating with the translation agency server:<br />
		///     - a network connectivity problem or a certain server-side failure has occurred (<see cref="ServiceNotAvailableException"/> is thrown in this case);<br />
		///     - the server reported an internal error during request processing (server replied with a status code from the HTTP 500 series, but not 503);<br />
		///     - some other error has occurred, <see cref="TranslationException.InnerException"/> might hold more information.
		/// </exception>
		public async Task ReportAsync(CancellationToken cancellationToken)
		{
			// An instance is a single snapshot. A second send after success throws before any
			// request is made.
			if (reported)
				throw new InvalidOperationException("This statistics was already reported to the translation agency. Create a new instance for the next snapshot.");

			try
			{
				var statistics = new Contracts.Statistics
				{
					TotalItems = totalItems,
					Languages = languages.ToArray()
				};
				// The statistics are sent with PUT to the relative path "statistics".
				var response = await Infrastructure.HttpClient.PutAsync(
					requestUri: "statistics",
					content: statistics.Create(),
					cancellationToken: cancellationToken
				).ConfigureAwait(continueOnCapturedContext: false);
				// Runs before the flag is set, so a rejected response leaves the instance
				// reportable.
				response.HandleCommonErrors();

				reported = true;
			}
			catch (Exception e)
			{
				// Every failure, including one from HandleCommonErrors, is mapped. Whether the
				// token was canceled decides how it is mapped.
				throw e.MapHttpClientException(cancellationToken.IsCancellationRequested);
			}
		}

		private void Add(CultureInfo language, int translatedItems, int? traffic)
		{
			if (language == null)
				throw new ArgumentNullException("language");

			// Languages are compared with CultureInfo equality against Project.SupportedLanguages,
			// on each call.
			if (!Project.SupportedLanguages.Any(supportedLanguage => supportedLanguage.Equals(language)))
				throw new ArgumentException(string.Format("The language {0} is not supported for translation. Verify the language against Project.SupportedLanguages list.", language.Name));

			if (translatedItems < 0)
				throw new ArgumentOutOfRangeException("translatedItems", "The number of translated data cannot be negative.");

			// For example, with 100 total items, 100 is accepted and 101 throws.
			if (translatedItems > totalItems)
				throw new ArgumentOutOfRangeException("translatedItems", "The number of translated data cannot exceed the total number of available data.");

			// A lifted comparison: null traffic yields false here, so only an actual negative
			// number throws.
			if (traffic < 0)
				throw new ArgumentOutOfRangeException("traffic", "The number of used data cannot be negative.");

			var contractLanguage = new LanguageStatistics
			{
				Language = language.Name,
				TranslatedItems = translatedItems,
				Traffic = traffic
			};
			languages.Add(contractLanguage);
		}
	}
}
