using AldaLio.Translation.Client.Contracts;
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;

namespace AldaLio.Translation.Client
{
	/// <summary>
	///     Represents a translation document that has been validated by the translation agency.
	/// </summary>
	public class ValidatedDocument : Document
	{
		/// <summary>
		/// Only Succeeded or Failed reach here from FindAsync. Other statuses throw before
		/// construction.
		/// </summary>
		private readonly DocumentValidationStatus status;
		private readonly IReadOnlyList<DocumentValidationError> errors;
		/// <summary>
		/// At most one live instance per document id. Entries whose instances were collected are
		/// dropped on purge.
		/// </summary>
		private static readonly WeakCache<int, ValidatedDocument> ReferencedDocuments = new WeakCache<int, ValidatedDocument>();

		private ValidatedDocument(int id, string name, CultureInfo language, DocumentValidationStatus status, IEnumerable<DocumentValidationError> errors)
			: base(id, name, language)
		{
			this.status = status;
			// Null errors stay null. A given list is copied, which runs the deferred Select from
			// CreateOrGetInstance once.
			if (errors != null)
				this.errors = errors.ToList();
		}

		/// <summary>
		///     Gets the result of content validation.
		/// </summary>
		public DocumentValidationStatus Status
		{
			get { return status; }
		}

		/// <summary>
		///     Gets the list of detected errors for frames in the document.
		/// </summary>
		/// <exception cref="InvalidOperationException">
		///     The document validation <see cref="Status"/> is not <see cref="DocumentValidationStatus.Failed"/>.
		/// </exception>
		public IReadOnlyList<DocumentValidationError> Errors
		{
			get
			{
				// Throws for every non-Failed status, so a non-null list is never exposed for
				// those.
				if (status != DocumentValidationStatus.Failed)
					throw new InvalidOperationException("Validation errors are available only for failed documents.");

				return errors;
			}
		}

		/// <summary>
		///     Creates a new instance that references to the uploaded document with given ID and obtains the document's validation status.
		/// </summary>
		/// <param name="id">
		///     The unique identifier of the document, obtained by calling the <see cref="Document.UploadTranslatableAsync(System.IO.Stream, string, System.Globalization.CultureInfo)"/> or
		///     <see cref="Document.UploadTranslatedAsync(System.IO.Stream, string, System.Globalization.CultureInfo)"/> methods.
		/// </param>
		/// <returns>
		///     Newly created class instance that represents the uploaded document with validation results.
		/// </returns>
		/// <exception cref="ProjectNotFoundException">
		///     The document with given ID cannot be found.
		/// </exception>
		/// <exception cref="InvalidOperationException">
		///     Validation has not been initiated yet for this document using the <see cref="Document.ValidateAsync(Project, ValidationTypes)"/> method.
		/// </exception>
		/// <exception cref="TranslationException">
		///     Error occurred when communicating with the translation agency server:<br />
		///     - a network connectivity problem or a certain server-side failure has occurred (<see cref="ServiceNotAvailableException"/> is thrown in this case);<br />
		///     - the server reported an internal error during request processing (server replied with a status code from the HTTP 500 series, but not 503);<br />
		///     - some other error has occurred, <see cref="TranslationException.InnerException"/> might hold more information.
		/// </exception>
		public static Task<ValidatedDocument> FindAsync(int id)
		{
			return FindAsync(id, CancellationToken.None);
		}

		/// <summary>
		///     Creates a new instance that references to the uploaded document with given ID and obtains the document's validation status.
		/// </summary>
		/// <param name="id">
		///     The unique identifier of the document, obtained by calling the <see cref="Document.UploadTranslatableAsync(System.IO.Stream, string, System.Globalization.CultureInfo)"/> or
		///     <see cref="Document.UploadTranslatedAsync(System.IO.Stream, string, System.Globalization.CultureInfo)"/> methods.
		/// </param>
		/// <param name="cancellationToken">
		///     Instance of a cancellation token to use where necessary.
		/// </param>
		/// <returns>
		///     Newly created class instance that represents the uploaded document with validation results.
		/// </returns>
		/// <exception cref="ProjectNotFoundException">
		///     The document with given ID cannot be found.
		/// </exception>
		/// <exception cref="InvalidOperationException">
		///     Validation has not been initiated yet for this document using the <see cref="Document.ValidateAsync(Project, ValidationTypes)"/> method.
		/// </exception>
		/// <exception cref="TranslationException">
		///     Error occurred when communicating with the translation agency server:<br />
		///     - a network connectivity problem or a certain server-side failure has occurred (<see cref="ServiceNotAvailableException"/> is thrown in this case);<br />
		///     - the server reported an internal error during request processing (server replied with a status code from the HTTP 500 series, but not 503);<br />
		///     - some other error has occurred, <see cref="TranslationException.InnerException"/> might hold more information.
		/// </exception>
		public static async Task<ValidatedDocument> FindAsync(int id, CancellationToken cancellationToken)
		{
			// A live cached instance is returned as is, with no new server call, even if its
			// status on the server has changed.
			var referenced = ReferencedDocuments.Get(id);
			if (referenced != null)
				return referenced;

			// Looks up the plain document first, for its name and language, and then its
			// validation status.
			var document = await Document.FindAsync(id, cancellationToken).ConfigureAwait(continueOnCapturedContext: false);
			var result = await document.GetValidationStatusAsync(cancellationToken).ConfigureAwait(continueOnCapturedContext: false);

			// Validation status was not yet fetched.
			if (result.Status != Contracts.DocumentValidationStatus.Succeeded && result.Status != Contracts.DocumentValidationStatus.Failed) 
				throw new InvalidOperationException("Validation has not been initiated yet for this document. Use Document.FindAsync method to obtain uploaded document and then call ValidateAsync method.");

			// If another caller cached an instance for this id in the meantime, that one is
			// returned instead.
			return CreateOrGetInstance(id, document.Name, document.Language, result);
		}

		internal static ValidatedDocument CreateOrGetInstance(int id, string name, CultureInfo language, Contracts.DocumentValidationResult result)
		{
			IEnumerable<DocumentValidationError> errors = null;
			var status = MapValidationStatus(result.Status);

			// Errors are collected only for Failed results. A Failed result with no errors throws
			// as a protocol error.
			if (status == DocumentValidationStatus.Failed)
			{
				if (result.Errors == null)
					throw new TranslationException("Validation errors must be available for the document.");

				errors = result.Errors.Select(error => new DocumentValidationError(error.FrameIndex, error.Message));
			}

			var document = new ValidatedDocument(id, name, language, status, errors);
			// An existing live instance wins, and the new result is discarded.
			return ReferencedDocuments.GetOrSet(id, document);
		}

		internal static ValidatedDocument CreateOrGetInstance(int id)
		{
			// Without a name or language, and always marked Succeeded. A live cached instance with
			// real data is preferred over it.
			var document = new ValidatedDocument(id, null, null, DocumentValidationStatus.Succeeded, null);
			return ReferencedDocuments.GetOrSet(id, document);
		}

		internal static ValidatedDocument GetReferenced(int id)
		{
			return ReferencedDocuments.Get(id);
		}
	}
}
