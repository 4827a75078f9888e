namespace AldaLio.Translation.Client
{
    using System;
    using System.Collections.Concurrent;
    using System.Collections.Generic;
    using System.Globalization;
    using System.IO;
    using System.Linq;
    using System.Net;
    using System.Net.Http;
    using System.Net.Http.Headers;
    using System.Net.Mime;
    using System.Runtime.Serialization;
    using System.Runtime.Serialization.Json;
    using System.Threading;
    using System.Threading.Tasks;

    using AldaLio.Translation.Client.Contracts;

    /// <summary>
    /// A handle to a document stored by the translation agency. Instances come from
    /// CreateOrGetInstance, which goes through a weak cache keyed by ID. Validation waits for all
    /// documents share one background poller.
    /// </summary>
    public class Document
    {
        /// <summary>
        /// Names longer than this are rejected before upload. Names are also limited to Basic Latin
        /// without control characters.
        /// </summary>
        public const int MaxNameLength = 100;
  
        /// <summary>
        /// This limit applies to the preview URL after Uri.ToString(), so a 300-character URL is
        /// rejected even when it is otherwise valid.
        /// </summary>
        public const int MaxPreviewUrlLength = 256;

        /// <summary>
        /// Holds the documents whose validation is being waited for. Each one has a completion that
        /// the poller sets once the server no longer lists its ID as pending.
        /// </summary>
        private static readonly ConcurrentDictionary<Document, TaskCompletionSource<object>> ValidatingDocuments =
            new ConcurrentDictionary<Document, TaskCompletionSource<object>>();

        /// <summary>
        /// Start and stop take this lock, so validationPolling and its cancellation source always
        /// change together.
        /// </summary>
        private static readonly SemaphoreSlim ValidationPollingLock = new SemaphoreSlim(1, 1);

        /// <summary>
        /// At most 10 validation requests and status reads run at once across all documents.
        /// </summary>
        private static readonly SemaphoreSlim ValidationThrottling = new SemaphoreSlim(10);

        /// <summary>
        /// Server-side validation cancels are sent one at a time.
        /// </summary>
        private static readonly SemaphoreSlim CancellationThrottling = new SemaphoreSlim(1);

        /// <summary>
        /// Lets lookups and uploads for an ID return an instance that already exists.
        /// </summary>
        private static readonly WeakCache<int, Document> ReferencedDocuments = new WeakCache<int, Document>();

        /// <summary>
        /// Each ID gets one semaphore, so two ValidateAsync calls for the same document cannot
        /// overlap.
        /// </summary>
        private static readonly ConcurrentDictionary<int, SemaphoreSlim> ValidatingDocumentsLocks =
            new ConcurrentDictionary<int, SemaphoreSlim>(); 

        /// <summary>
        /// This is non-null while the shared poller runs. It is set and cleared only under
        /// ValidationPollingLock.
        /// </summary>
        private static Task validationPolling;

        private static CancellationTokenSource validationPollingCancellation;

        private readonly int id;

        private readonly string name;

        private readonly CultureInfo language;

        /// <summary>
        /// Initializes a new instance of the <see cref="Document"/> class.
        /// </summary>
        /// <param name="id">The document ID.</param>
        /// <param name="name">The document name. Can be <c>null</c>.</param>
        /// <param name="language">The document <see cref="CultureInfo"/>.</param>
        internal Document(int id, string name, CultureInfo language)
        {
            this.id = id;
            this.name = name;
            this.language = language;
        }

        public int Id
        {
            get
            {
                return this.id;
            }
        }

        internal string Name
        {
            get
            {
                return this.name;
            }
        }

        internal CultureInfo Language
        {
            get
            {
                return this.language;
            }
        }

        public static Task<ValidatedDocument> WaitForValidationAsync(int id)
        {
            return WaitForValidationAsync(id, CancellationToken.None);
        }

        /// <summary>
        /// Waits until document with a given ID is validated and returns a representation of validated document.
        /// </summary>
        /// <param name="id">The document ID.</param>
        /// <param name="cancellationToken">The token that can be used to cancel validation.</param>
        /// <returns>Validated document representation.</returns>
        /// <exception cref="TranslationException">Error occurred during communication with agency.</exception>
        /// <exception cref="System.InvalidOperationException">Validation has not been requested for this document.</exception>
        /// <exception cref="DocumentNotFoundException">Document validation task not found on the server.</exception>
        /// <exception cref="TaskCanceledException">The task has been canceled.</exception>
        /// <exception cref="ArgumentException">A content type is not supported by the translation agency or contains malformed data.</exception>
        public static async Task<ValidatedDocument> WaitForValidationAsync(int id, CancellationToken cancellationToken)
        {
            // If a validated document is already held for this ID, it is returned with no server
            // calls.
            var validatedDocumentReference = ValidatedDocument.GetReferenced(id);
            if (validatedDocumentReference != null)
            {
                return validatedDocumentReference;
            }

            var document = await FindAsync(id, cancellationToken).ConfigureAwait(false);

            // Cancellation during this first status read propagates directly and sends no
            // server-side cancel.
            var validationResult = await document.GetValidationStatusAsync(cancellationToken).ConfigureAwait(false);
            // With NotRequested there is nothing to wait for, so validation must be started
            // through ValidateAsync first.
            if (validationResult.Status == Contracts.DocumentValidationStatus.NotRequested)
            {
                throw new InvalidOperationException(
                    "Validation has not been requested for this document. Call Validate method to do that.");
            }

            try
            {
                // The poller only reports that the ID left the pending list. The status is
                // therefore read again after the wait.
                if (validationResult.Status == Contracts.DocumentValidationStatus.Pending)
                {
                    await document.WaitForValidationFinishAsync(cancellationToken).ConfigureAwait(false);
                    validationResult = await document.GetValidationStatusAsync(cancellationToken).ConfigureAwait(false);
                }

                // Any state other than the two final ones after waiting is a protocol error.
                if (validationResult.Status != Contracts.DocumentValidationStatus.Succeeded
                    && validationResult.Status != Contracts.DocumentValidationStatus.Failed)
                {
                    throw new TranslationException();
                }

                return ValidatedDocument.CreateOrGetInstance(
                    id,
                    document.name,
                    document.language,
                    validationResult);
            }
            catch (TaskCanceledException)
            {
            }

            // This line is reached only when the wait was cancelled. It makes a best-effort
            // server-side cancel, then throws a fresh TaskCanceledException.
            await document.TryCancelValidationAsync().ConfigureAwait(false);
            throw new TaskCanceledException();
        }

        /// <summary>
        /// Uploads a document on a given path and returns a representation of the created document.
        /// </summary>
        /// <param name="filePath">Document path.</param>
        /// <param name="language">Document content language.</param>
        /// <returns>Document that has been created in the translation agency.</returns>
        /// <exception cref="TranslationException">Error occurred during communication with agency.</exception>
        /// <exception cref="ArgumentException"><paramref name="language"/> is not in <see cref="Project.SupportedLanguages"/> list.</exception>
        public static Task<Document> UploadAsync(string filePath, CultureInfo language)
        {
            return UploadAsync(filePath, language, CancellationToken.None);
        }

        /// <summary>
        /// Uploads a document on a given path and returns a representation of the created document.
        /// </summary>
        /// <param name="filePath">Document path.</param>
        /// <param name="language">Document content language.</param>
        /// <param name="cancellationToken">The token that can be used to cancel task (e.g., upload operation).</param>
        /// <returns>Document that has been created in the translation agency.</returns>
        /// <exception cref="TranslationException">Error occurred during communication with agency.</exception>
        /// <exception cref="ArgumentException"><paramref name="language"/> is not in <see cref="Project.SupportedLanguages"/> list.</exception>
        /// <exception cref="TaskCanceledException">The task has been canceled.</exception>
        public static async Task<Document> UploadAsync(string filePath, CultureInfo language, CancellationToken cancellationToken)
        {
            // When no content type is given, the stream is sent as application/binary.
            return await UploadAsync(filePath, new ContentType("application/binary"), language, cancellationToken).ConfigureAwait(false);
        }

        public static Task<Document> UploadAsync(string filePath, ContentType contentType, CultureInfo language)
        {
            return UploadAsync(filePath, contentType, language, CancellationToken.None);
        }

        public static async Task<Document> UploadAsync(string filePath, ContentType contentType, CultureInfo language, CancellationToken cancellationToken)
        {
            if (filePath == null)
            {
                throw new ArgumentNullException();
            }

            if (contentType == null)
            {
                throw new ArgumentNullException();
            }

            // The file name is not used as the document name: the upload goes without X-Name. The
            // file stays open until the request ends.
            using (Stream stream = File.OpenRead(filePath))
            {
                return await UploadInternalAsync(null, stream, contentType, language, cancellationToken).ConfigureAwait(false);
            }
        }

        public static Task<Document> UploadAsync(Stream stream, CultureInfo language)
        {
            return UploadAsync(stream, language, CancellationToken.None);
        }

        public static async Task<Document> UploadAsync(Stream stream, CultureInfo language, CancellationToken cancellationToken)
        {
            return await UploadInternalAsync(null, stream, new ContentType("application/binary"), language, cancellationToken).ConfigureAwait(false);
        }

        public static Task<Document> UploadAsync(string name, Stream stream, ContentType contentType, CultureInfo language)
        {
            return UploadAsync(name, stream, contentType, language, CancellationToken.None);
        }

        public static async Task<Document> UploadAsync(string name, Stream stream, ContentType contentType, CultureInfo language, CancellationToken cancellationToken)
        {
            // Named overloads require a non-empty name. Its length and characters are checked
            // later in UploadInternalAsync.
            if (name == null)
            {
                throw new ArgumentNullException("name");
            }

            if (name == string.Empty)
            {
                throw new ArgumentException("Name cannot be empty.");
            }

            return await UploadInternalAsync(name, stream, contentType, language, cancellationToken).ConfigureAwait(false);
        }

        /// <summary>
        /// Uploads a string collection as a document and returns a representation of the created document.
        /// </summary>
        /// <param name="frames">UTF-8 strings.</param>
        /// <param name="language">Document content language.</param>
        /// <returns>Document that has been created in the translation agency.</returns>
        /// <exception cref="TranslationException">Error occurred during communication with agency.</exception>
        /// <exception cref="ArgumentException">
        /// <para>The document language <see cref="language"/> is not in <see cref="Project.SupportedLanguages"/> list.</para>
        /// <para>A string in <paramref name="frames"/> contains symbols that are not in Basic Latin block.</para>
        /// <para>A string in <paramref name="frames"/> contains control characters.</para>
        /// <para>A string in <paramref name="frames"/> has zero length.</para>
        /// </exception>
        public static Task<Document> UploadAsync(IEnumerable<string> frames, CultureInfo language)
        {
            return UploadAsync(frames, language, CancellationToken.None);
        }

        /// <summary>
        /// Uploads a string collection as a document and returns a representation of the created document.
        /// </summary>
        /// <param name="frames">UTF-8 strings.</param>
        /// <param name="language">Document content language.</param>
        /// <param name="cancellationToken">The token that can be used to cancel task (e.g., upload operation).</param>
        /// <returns>Document that has been created in the translation agency.</returns>
        /// <exception cref="TranslationException">Error occurred during communication with agency.</exception>
        /// <exception cref="ArgumentException">
        /// <para>The document language <see cref="language"/> is not in <see cref="Project.SupportedLanguages"/> list.</para>
        /// <para>A string in <paramref name="frames"/> contains symbols that are not in Basic Latin block.</para>
        /// <para>A string in <paramref name="frames"/> contains control characters.</para>
        /// <para>A string in <paramref name="frames"/> has zero length.</para>
        /// </exception>
        /// <exception cref="TaskCanceledException">The task has been canceled.</exception>
        public static async Task<Document> UploadAsync(IEnumerable<string> frames, CultureInfo language, CancellationToken cancellationToken)
        {
            // Each string becomes one frame, in the same order.
            return await UploadAsync(frames.Select(texts => new Frame(texts)), language, cancellationToken).ConfigureAwait(false);
        }

        /// <summary>
        /// Uploads a collection of frames as a document and returns a representation of the created document.
        /// </summary>
        /// <param name="frames">Frames.</param>
        /// <param name="language">Document content language.</param>
        /// <returns>Document that has been created in the translation agency.</returns>
        /// <exception cref="TranslationException">Error occurred during communication with agency.</exception>
        /// <exception cref="ArgumentException">
        /// <para>The document language <see cref="language"/> is not in <see cref="Project.SupportedLanguages"/> list.</para>
        /// <para>A string in <paramref name="frames"/> contains symbols that are not in Basic Latin block.</para>
        /// <para>A string in <paramref name="frames"/> contains control characters.</para>
        /// <para>A string in <paramref name="frames"/> has zero length.</para>
        /// </exception>
        public static Task<Document> UploadAsync(IEnumerable<Frame> frames, CultureInfo language)
        {
            return UploadAsync(frames, language, CancellationToken.None);
        }

        /// <summary>
        /// Uploads a collection of frames as a document and returns a representation of the created document.
        /// </summary>
        /// <param name="frames">Frames.</param>
        /// <param name="language">Document content language.</param>
        /// <param name="cancellationToken">The token that can be used to cancel task (e.g., upload operation).</param>
        /// <returns>Document that has been created in the translation agency.</returns>
        /// <exception cref="TranslationException">Error occurred during communication with agency.</exception>
        /// <exception cref="ArgumentException">
        /// <para>The document language <see cref="language"/> is not in <see cref="Project.SupportedLanguages"/> list.</para>
        /// <para>A string in <paramref name="frames"/> contains symbols that are not in Basic Latin block.</para>
        /// <para>A string in <paramref name="frames"/> contains control characters.</para>
        /// <para>A string in <paramref name="frames"/> has zero length.</para>
        /// </exception>
        /// <exception cref="TaskCanceledException">The task has been canceled.</exception>
        public static async Task<Document> UploadAsync(IEnumerable<Frame> frames, CultureInfo language, CancellationToken cancellationToken)
        {
            // This is an unnamed upload with empty metadata, an empty comment and no preview.
            return await UploadInternalAsync(null, frames, new List<KeyValuePair<string, string>>(), string.Empty, language, null, cancellationToken).ConfigureAwait(false);
        }

        public static Task<Document> UploadAsync(string name, IEnumerable<Frame> frames, IReadOnlyCollection<KeyValuePair<string, string>> metadata, string comment, CultureInfo language)
        {
            return UploadAsync(name, frames, metadata, comment, language, CancellationToken.None);
        }

        public static async Task<Document> UploadAsync(string name, IEnumerable<Frame> frames, IReadOnlyCollection<KeyValuePair<string, string>> metadata, string comment, CultureInfo language, CancellationToken cancellationToken)
        {
            if (name == null)
            {
                throw new ArgumentNullException("name");
            }

            if (name == string.Empty)
            {
                throw new ArgumentException("Name cannot be empty.");
            }

            return await UploadInternalAsync(name, frames, metadata, comment, language, null, cancellationToken).ConfigureAwait(false);
        }

        public static Task<Document> UploadAsync(string name, IEnumerable<Frame> frames, IReadOnlyCollection<KeyValuePair<string, string>> metadata, string comment, CultureInfo language, Uri preview)
        {
            return UploadAsync(name, frames, metadata, comment, language, preview, CancellationToken.None);
        }

        public static async Task<Document> UploadAsync(string name, IEnumerable<Frame> frames, IReadOnlyCollection<KeyValuePair<string, string>> metadata, string comment, CultureInfo language, Uri preview, CancellationToken cancellationToken)
        {
            if (name == null)
            {
                throw new ArgumentNullException("name");
            }

            if (name == string.Empty)
            {
                throw new ArgumentException("Name cannot be empty.");
            }

            // This overload requires a preview. The overload without the Uri parameter is for
            // documents that have none.
            if (preview == null)
            {
                throw new ArgumentNullException("preview");
            }

            return await UploadInternalAsync(name, frames, metadata, comment, language, preview, cancellationToken).ConfigureAwait(false);
        }

        public static Task<Document> FindAsync(int id)
        {
            return FindAsync(id, CancellationToken.None);
        }

        /// <summary>
        /// Gets the document by ID.
        /// </summary>
        /// <param name="id">Document ID.</param>
        /// <param name="cancellationToken">The token that can be used to cancel task (e.g., upload operation).</param>
        /// <returns>Document that from a translation agency.</returns>
        /// <exception cref="TranslationException">Error occurred during communication with agency.</exception>
        /// <exception cref="ArgumentException">
        /// Agency returned invalid document name or language in HTTP headers.
        /// </exception>
        /// <exception cref="DocumentNotFoundException">Document with a given ID does not exists.</exception>
        /// <exception cref="TaskCanceledException">The task has been canceled.</exception>
        public static async Task<Document> FindAsync(int id, CancellationToken cancellationToken)
        {
            // A cached instance skips the HEAD request. Its name and language are the ones it was
            // created with.
            var validatedDocument = ReferencedDocuments.Get(id);
            if (validatedDocument != null)
            {
                return validatedDocument;
            }

            try
            {
                var uri = string.Format("documents/{0}", id);
                // HEAD returns only the headers, which carry the name and language. The content is
                // not downloaded.
                var request = new HttpRequestMessage
                            {
                                RequestUri = new Uri(uri, UriKind.Relative),
                                Method = HttpMethod.Head
                            };

                var response = await Infrastructure.HttpClient.SendAsync(
                                   request,
                                   HttpCompletionOption.ResponseHeadersRead,
                                   cancellationToken)
                                   .ConfigureAwait(false);

                // 404 is handled before HandleCommonErrors so that it gets a document-specific
                // message.
                if (response.StatusCode == HttpStatusCode.NotFound)
                {
                    throw new DocumentNotFoundException(
                              string.Format(
                                  "Document with ID {0} is not found on the server. "
                                  + "Maybe it was deleted intentionally or by a policy",
                                  id));
                }

                response.HandleCommonErrors();

                string name;
                // Exactly one X-Name value is expected. A missing or repeated header is a protocol
                // error.
                if (!response.Headers.Contains("X-Name"))
                {
                    throw new TranslationException();
                }
                else
                {
                    var nameValues = response.Headers.GetValues("X-Name").ToList();
                    if (nameValues.Count > 1)
                    {
                        throw new TranslationException();
                    }

                    name = nameValues.Single();
                }

                CultureInfo language;
                if (!response.Headers.Contains("X-Language"))
                {
                    throw new TranslationException();
                }
                else
                {
                    // The language header follows the same single-value rule as X-Name.
                    var languageValues = response.Headers.GetValues("X-Language").ToList();
                    if (languageValues.Count > 1)
                    {
                        throw new TranslationException();
                    }

                    // An unknown culture name throws CultureNotFoundException, which the first
                    // catch below reports as a communication error.
                    language = new CultureInfo(languageValues.Single());
                }

                // This goes through the shared cache instead of returning a new object directly.
                return CreateOrGetInstance(id, name, language);
            }
            catch (CultureNotFoundException exception)
            {
                throw new TranslationException("Error occurred during communication with the translation agency.", exception);
            }
            catch (Exception exception)
            {
                throw exception.MapHttpClientException(cancellationToken.IsCancellationRequested);
            }
        }

        /// <summary>
        /// Gets document UTF-8 strings.
        /// </summary>
        /// <returns>UTF-8 strings from a given document.</returns>
        /// <exception cref="TranslationException">Error occurred during communication with agency.</exception>
        /// <exception cref="DocumentNotFoundException">The document has been deleted on the server or by service policy.</exception>
        /// <exception cref="TaskCanceledException">The task has been canceled.</exception>
        public Task<IReadOnlyList<string>> GetStringsAsync()
        {
            return GetStringsAsync(CancellationToken.None);
        }

        /// <summary>
        /// Gets document UTF-8 strings.
        /// </summary>
        /// <param name="cancellationToken">The token that can be used to cancel task (e.g., download operation).</param>
        /// <returns>UTF-8 strings from a given document.</returns>
        /// <exception cref="TranslationException">Error occurred during communication with agency.</exception>
        /// <exception cref="DocumentNotFoundException">The document has been deleted on the server or by service policy.</exception>
        /// <exception cref="TaskCanceledException">The task has been canceled.</exception>
        public async Task<IReadOnlyList<string>> GetStringsAsync(CancellationToken cancellationToken)
        {
            var frames = await GetFramesAsync(cancellationToken).ConfigureAwait(false);
            // Only the text is kept. Frame metadata and comments are dropped.
            return frames.Select(frame => frame.Text).ToList();
        }

        /// <summary>
        /// Gets document frames.
        /// </summary>
        /// <returns>Frames from a given document.</returns>
        /// <exception cref="TranslationException">Error occurred during communication with agency.</exception>
        /// <exception cref="DocumentNotFoundException">The document has been deleted on the server or by service policy.</exception>
        /// <exception cref="TaskCanceledException">The task has been canceled.</exception>
        public Task<IReadOnlyList<Frame>> GetFramesAsync()
        {
            return GetFramesAsync(CancellationToken.None);
        }

        /// <summary>
        /// Gets document frames.
        /// </summary>
        /// <param name="cancellationToken">The token that can be used to cancel task (e.g., download operation).</param>
        /// <returns>Frames from a given document.</returns>
        /// <exception cref="TranslationException">Error occurred during communication with agency.</exception>
        /// <exception cref="DocumentNotFoundException">The document has been deleted on the server or by service policy.</exception>
        /// <exception cref="TaskCanceledException">The task has been canceled.</exception>
        public async Task<IReadOnlyList<Frame>> GetFramesAsync(CancellationToken cancellationToken)
        {
            var content = await this.GetFramesWithMetadataAsync(cancellationToken).ConfigureAwait(false);
            return content.Frames;
        }

        /// <summary>
        /// Gets the document content.
        /// </summary>
        /// <returns>The document content.</returns>
        public Task<UniversalContent> GetFramesWithMetadataAsync()
        {
            return this.GetFramesWithMetadataAsync(CancellationToken.None);
        }

        /// <summary>
        /// Gets the document content.
        /// </summary>
        /// <param name="cancellationToken">The token that can be used to cancel task (e.g., download operation).</param>
        /// <returns>The document content.</returns>
        /// <exception cref="TranslationException">Error occurred during communication with agency.</exception>
        /// <exception cref="DocumentNotFoundException">The document has been deleted on the server or by service policy.</exception>
        /// <exception cref="TaskCanceledException">The task has been canceled.</exception>
        public async Task<UniversalContent> GetFramesWithMetadataAsync(CancellationToken cancellationToken)
        {
            try
            {
                // These match the upload settings, so dictionaries are read as plain JSON objects
                // such as {"k":"v"} rather than as key/value arrays.
                var settings = new DataContractJsonSerializerSettings
                               {
                                   UseSimpleDictionaryFormat = true,
                                   SerializeReadOnlyTypes = true
                               };
                var documentContentSerializer = new DataContractJsonSerializer(typeof(UniversalDocumentFormat), settings);

                // The stream is disposed in the finally block below, whether parsing succeeds or
                // fails.
                var contentStream = await this.GetStreamAsync(cancellationToken).ConfigureAwait(false);
                try
                {
                    var universalDocumentFormat = (UniversalDocumentFormat)documentContentSerializer.ReadObject(contentStream);
                    // MapFrame checks every frame. A null frame, null text or null metadata entry
                    // fails the whole read.
                    var frames = universalDocumentFormat.Frames.Select(MapFrame).ToList();

                    // Missing metadata reads as empty, but null keys or values are rejected.
                    var metadata = universalDocumentFormat.Metadata ?? new Dictionary<string, string>();
                    if (metadata.Any(m => m.Key == null || m.Value == null))
                    {
                        throw new TranslationException();
                    }

                    var comment = universalDocumentFormat.Comment ?? string.Empty;

                    if (universalDocumentFormat.Preview != null)
                    {
                        // The Uri constructor accepts only an absolute URI. A malformed or
                        // relative value throws UriFormatException, which is reported as a
                        // communication error below.
                        var preview = new Uri(universalDocumentFormat.Preview);
                        return new UniversalContent(frames, metadata, comment, preview);
                    }

                    return new UniversalContent(frames, metadata, comment);
                }
                finally
                {
                    if (contentStream != null)
                    {
                        contentStream.Dispose();
                    }
                }
            }
            catch (SerializationException exception)
            {
                throw new TranslationException("Error occurred during communication with the translation agency", exception);
            }
            catch (UriFormatException exception)
            {
                throw new TranslationException("Error occurred during communication with the translation agency", exception);
            }
        }

        /// <summary>
        /// Gets document content stream.
        /// </summary>
        /// <returns>Stream of document content.</returns>
        /// <exception cref="TranslationException">Error occurred during communication with agency.</exception>
        /// <exception cref="DocumentNotFoundException">The document has been deleted on the server or by service policy.</exception>
        /// <exception cref="TaskCanceledException">The task has been canceled.</exception>
        public Task<Stream> GetStreamAsync()
        {
            return this.GetStreamAsync(CancellationToken.None);
        }

        /// <summary>
        /// Gets document content stream.
        /// </summary>
        /// <param name="cancellationToken">The token that can be used to cancel task (e.g., download operation).</param>
        /// <returns>Stream of document content.</returns>
        /// <exception cref="TranslationException">Error occurred during communication with agency.</exception>
        /// <exception cref="DocumentNotFoundException">The document has been deleted on the server or by service policy.</exception>
        /// <exception cref="TaskCanceledException">The task has been canceled.</exception>
        public async Task<Stream> GetStreamAsync(CancellationToken cancellationToken)
        {
            try
            {
                var uri = string.Format("documents/{0}", id);
                // The default completion option reads the whole body before returning, so the
                // stream is over content that is already received. The caller owns the returned
                // stream and must dispose it.
                var response = await Infrastructure.HttpClient.GetAsync(
                                   uri,
                                   cancellationToken)
                                   .ConfigureAwait(false);

                response.HandleCommonErrors();

                return await response.Content.ReadAsStreamAsync().ConfigureAwait(false);
            }
            catch (Exception exception)
            {
                throw exception.MapHttpClientException(cancellationToken.IsCancellationRequested);
            }
        }

        /// <summary>
        /// Validates the document.
        /// </summary>
        /// <returns>Validated document representation.</returns>
        /// <exception cref="InvalidOperationException">Validation for the given document has been already requested.</exception>
        /// <exception cref="TranslationException">Error occurred during communication with agency.</exception>
        /// <exception cref="DocumentNotFoundException">The document validation task not found on the server (possibly due to expiration or service policy)</exception>
        /// <exception cref="ServiceNotAvailableException">Validation service is not available to put in requested documents.</exception>
        public Task<ValidatedDocument> ValidateAsync()
        {
            return ValidateAsync(CancellationToken.None);
        }

        public async Task<ValidatedDocument> ValidateAsync(CancellationToken cancellationToken)
        {
            // If a validated document is already held for this ID, it is returned without a new
            // request.
            var validatedDocumentReference = ValidatedDocument.GetReferenced(id);
            if (validatedDocumentReference != null)
            {
                return validatedDocumentReference;
            }

            // The semaphore is created on first use and removed again in the finally block.
            var validationLock = ValidatingDocumentsLocks.GetOrAdd(id, i => new SemaphoreSlim(1, 1));
            // This is a zero-timeout attempt, so a concurrent call for the same ID fails at once
            // instead of queueing.
            if (!validationLock.Wait(TimeSpan.Zero))
            {
                throw new InvalidOperationException(
                    "The validation is already requesting for a given document.");
            }

            try
            {
                // The request must reach the server before the wait starts. Otherwise the poller
                // could see the ID missing from the pending list and end the wait immediately.
                await RequestValidationAsync(cancellationToken).ConfigureAwait(false);

                await WaitForValidationFinishAsync(cancellationToken).ConfigureAwait(false);

                // The wait only signals that the document is no longer pending. The result comes
                // from a fresh status read.
                var resultForValidation = await GetValidationStatusAsync(cancellationToken).ConfigureAwait(false);
                if (resultForValidation.Status != Contracts.DocumentValidationStatus.Succeeded
                    && resultForValidation.Status != Contracts.DocumentValidationStatus.Failed)
                {
                    throw new TranslationException();
                }

                return ValidatedDocument.CreateOrGetInstance(id, name, language, resultForValidation);
            }
            catch (TaskCanceledException)
            {
            }
            finally
            {
                // The map entry is removed before the release, so the next call for this ID
                // creates a new semaphore.
                SemaphoreSlim @lock;
                ValidatingDocumentsLocks.TryRemove(id, out @lock);
                validationLock.Release();
            }

            // This line is reached only after cancellation. The lock is already released, and the
            // server-side cancel is best-effort.
            await this.TryCancelValidationAsync().ConfigureAwait(false);
            throw new TaskCanceledException();
        }

        internal static void StartValidationPollingIfNeeded()
        {
            try
            {
                // This blocks the calling thread. The AggregateException is unwrapped so callers
                // see the original exception type.
                StartValidationPollingIfNeededAsync().Wait();
            }
            catch (AggregateException exception)
            {
                throw exception.InnerException;
            }
        }

        /// <summary>
        /// Only the two final states map to the public enum. NotRequested and Pending throw
        /// ArgumentOutOfRangeException.
        /// </summary>
        internal static DocumentValidationStatus MapValidationStatus(Contracts.DocumentValidationStatus status)
        {
            switch (status)
            {
                case Contracts.DocumentValidationStatus.Succeeded:
                    return DocumentValidationStatus.Succeeded;
                case Contracts.DocumentValidationStatus.Failed:
                    return DocumentValidationStatus.Failed;
                default:
                    throw new ArgumentOutOfRangeException("status");
            }
        }

        internal async Task<Contracts.DocumentValidationResult> GetValidationStatusAsync(CancellationToken cancellationToken)
        {
            // This shares the limit of 10 with RequestValidationAsync. The wait for a slot honours
            // the token.
            await ValidationThrottling.WaitAsync(cancellationToken).ConfigureAwait(false);
            try
            {
                var uri = string.Format("documents/{0}/validation", id);
                var request = new HttpRequestMessage
                              {
                                  RequestUri = new Uri(uri, UriKind.Relative),
                                  Method = HttpMethod.Get
                              };

                var response = await Infrastructure.HttpClient.SendAsync(request, cancellationToken)
                                       .ConfigureAwait(false);
                // 404 is checked before the general error handling so the message names the
                // document.
                if (response.StatusCode == HttpStatusCode.NotFound)
                {
                    throw new DocumentNotFoundException(
                              string.Format(
                                  "Document with ID {0} is not found on the server. "
                                  + "Maybe it was deleted intentionally or by a policy",
                                  id));
                }

                response.HandleCommonErrors();
                
                return await response.Content.ReadAsAsync<Contracts.DocumentValidationResult>().ConfigureAwait(false);
            }
            catch (Exception exception)
            {
                throw exception.MapHttpClientException(cancellationToken.IsCancellationRequested);
            }
            finally
            {
                // WaitAsync is outside the try, so a slot is released only if it was acquired.
                ValidationThrottling.Release();
            }
        }

        /// <summary>
        /// Writes the frames, metadata, comment and preview as the universal JSON format, buffers
        /// the result, and uploads it through the stream path.
        /// </summary>
        private static async Task<Document> UploadInternalAsync(string name, IEnumerable<Frame> frames, IReadOnlyCollection<KeyValuePair<string, string>> metadata, string comment, CultureInfo language, Uri preview, CancellationToken cancellationToken)
        {
            if (frames == null)
            {
                throw new ArgumentNullException("frames");
            }

            if (metadata == null)
            {
                throw new ArgumentNullException("metadata");
            }

            if (comment == null)
            {
                throw new ArgumentNullException("comment");
            }

            string previewString;
            if (preview != null)
            {
                // The preview must be absolute and use http or https. Its string form may be at
                // most MaxPreviewUrlLength (256) characters.
                if (!preview.IsAbsoluteUri)
                {
                    throw new ArgumentException("The URL to the document preview must be absolute.");
                }

                if (preview.Scheme != Uri.UriSchemeHttp && preview.Scheme != Uri.UriSchemeHttps)
                {
                    throw new ArgumentException("The URL to the document preview must have the HTTP or HTTPS scheme.");
                }

                previewString = preview.ToString();
                // Length is measured on ToString(), which may differ from the string the Uri was
                // built from.
                if (previewString.Length > MaxPreviewUrlLength)
                {
                    throw new ArgumentException(string.Format("The URL to the document preview is too long. Use {0} to constrain it.", "MaxPreviewUrlLength"));
                }
            }
            else
            {
                previewString = null;
            }

            try
            {
                // This is deferred LINQ: the caller's frames are enumerated only while WriteObject
                // runs. Empty frame metadata and empty comments are sent as null, and the read
                // path turns them back into empty values.
                var serializableFrames = frames.Select(frame => new Contracts.Frame
                                                                {
                                                                    Text = frame.Text,
                                                                    Metadata = frame.Metadata.Any() ? frame.Metadata.ToDictionary(pair => pair.Key, pair => pair.Value) : null,
                                                                    Comment = frame.Comment != string.Empty ? frame.Comment : null,
                                                                });
                // Document-level metadata is copied eagerly. Duplicate keys throw
                // ArgumentException from ToDictionary here, which the SerializationException
                // handler does not catch.
                var serializableContent = new UniversalDocumentFormat
                                          {
                                              Frames = serializableFrames,
                                              Metadata = metadata.Any() ? metadata.ToDictionary(pair => pair.Key, pair => pair.Value) : null,
                                              Comment = comment,
                                              Preview = previewString
                                          };

                var settings = new DataContractJsonSerializerSettings
                               {
                                   UseSimpleDictionaryFormat = true,
                                   SerializeReadOnlyTypes = true
                               };
                var documentContentSerializer = new DataContractJsonSerializer(typeof(UniversalDocumentFormat), settings);

                // The JSON is buffered in this stream and disposed once the upload completes or
                // fails.
                using (var documentContentStream = FileHelpers.OpenTemporaryFile())
                {
                    documentContentSerializer.WriteObject(documentContentStream, serializableContent);
                    // The stream is rewound after writing. Otherwise the upload would read from
                    // the end and send an empty body.
                    documentContentStream.Seek(0, SeekOrigin.Begin);
                    // The body is labelled with the media type used for the universal format, not
                    // application/binary.
                    return await UploadInternalAsync(
                                       name,
                                       documentContentStream,
                                       new ContentType("application/vnd.lw.api+json"),
                                       language,
                                       cancellationToken)
                                  .ConfigureAwait(false);
                }
            }
            catch (SerializationException exception)
            {
                throw new TranslationException("Error occurred during communication with the translation agency.", exception);
            }
        }

        /// <summary>
        /// This is the common upload path. It checks the arguments locally, then POSTs the stream
        /// with the name and language in content headers.
        /// </summary>
        private static async Task<Document> UploadInternalAsync(string name, Stream stream, ContentType contentType, CultureInfo language, CancellationToken cancellationToken)
        {
            if (stream == null)
            {
                throw new ArgumentNullException("stream");
            }

            if (!stream.CanRead)
            {
                throw new ArgumentException("Document stream does not support reading.");
            }

            if (contentType == null)
            {
                throw new ArgumentNullException("contentType");
            }

            if (language == null)
            {
                throw new ArgumentNullException("language");
            }

            // A null name is allowed and leaves out X-Name. A non-null name is limited to
            // MaxNameLength characters.
            if (name != null)
            {
                if (name.Length > MaxNameLength)
                {
                    throw new ArgumentException(
                        "The document name is too long. Use Document.MaxNameLength to constrain it.");
                }

                // Every character must be Basic Latin and not a control character, so a name
                // containing a tab is rejected.
                if (name.Any(ch => !ch.IsBasicLatin() || char.IsControl(ch)))
                {
                    throw new ArgumentException(
                        "The document name can contain Basic Latin characters only and cannot contain control characters.");
                }
            }

            // CultureInfo.Equals is used for the match, so a neutral culture such as "en" does not
            // match "en-US".
            if (!Project.SupportedLanguages.Any(supportedLanguage => supportedLanguage.Equals(language)))
            {
                throw new ArgumentException(
                    string.Format(
                        "The document language {0} is not supported for translation. Verify language against Project.SupportedLanguages list.",
                        language.Name));
            }

            try
            {
                // The stream is not disposed here. The file-path and frame callers dispose their
                // own streams, and stream-overload callers keep ownership of theirs.
                HttpContent content = new StreamContent(stream);
                // Only the media type is sent. Parameters on the ContentType, such as a charset,
                // are dropped.
                content.Headers.ContentType = new MediaTypeHeaderValue(contentType.MediaType);
                if (name != null)
                {
                    content.Headers.Add("X-Name", name);
                }

                // The culture name, such as "en-US", is what FindAsync later parses back into a
                // CultureInfo.
                content.Headers.Add("X-Language", language.Name);
                var response = await Infrastructure.HttpClient.PostAsync("documents", content, cancellationToken)
                                       .ConfigureAwait(false);

                // 400 means the agency rejected the content type or the data. It is raised as a
                // bare ArgumentException.
                if (response.StatusCode == HttpStatusCode.BadRequest)
                {
                    throw new ArgumentException();
                }

                // 413 is checked before the general error handling so it gets its own exception
                // type.
                if (response.StatusCode == HttpStatusCode.RequestEntityTooLarge)
                {
                    throw new DocumentTooBigException();
                }

                response.HandleCommonErrors();

                var document = await response.Content.ReadAsAsync<Contracts.Document>().ConfigureAwait(false);
                // The server returns only the ID. The name and language stored here are the ones
                // that were sent.
                return CreateOrGetInstance(document.Id, name, language);
            }
            catch (Exception exception)
            {
                throw exception.MapHttpClientException(cancellationToken.IsCancellationRequested);
            }
        }

        /// <summary>
        /// Reads the IDs still pending validation. The response headers say how long that list
        /// stays valid.
        /// </summary>
        private static async Task<LimitedValidity<IReadOnlyList<int>>> CheckPendingValidations(CancellationToken cancellationToken)
        {
            try
            {
                var request = new HttpRequestMessage
                              {
                                  RequestUri = new Uri("documents/validation/pending", UriKind.Relative),
                                  Method = HttpMethod.Get
                              };

                var response = await Infrastructure.HttpClient.SendAsync(request, cancellationToken)
                                       .ConfigureAwait(false);

                response.HandleCommonErrors();

                var validationIds = await (response.Content.ReadAsAsync<int[]>()).ConfigureAwait(false);
                // This validity time becomes the delay before the next poll.
                var validity = response.Headers.DetectValidityTime();

                return new LimitedValidity<IReadOnlyList<int>>(validationIds, validity);
            }
            catch (Exception exception)
            {
                throw exception.MapHttpClientException(cancellationToken.IsCancellationRequested);
            }
        }

        /// <summary>
        /// This is the shared poller. One request per cycle serves every waiter, and the loop ends
        /// only when its token is cancelled.
        /// </summary>
        private static async Task KeepPendingValidationsUpToDateAsync(CancellationToken cancellationToken)
        {
            // The default applies until the first successful response. After that, each cycle
            // waits the validity time from the last list, and a failed cycle keeps the previous
            // value.
            var nextDelay = Settings.DefaultPollingDelay;

            while (true)
            {
                try
                {
                    var pendingDocuments = await CheckPendingValidations(cancellationToken).ConfigureAwait(false);

                    nextDelay = pendingDocuments.ValidityTime;

                    // A waiter is completed as soon as its ID is missing from the pending list,
                    // whatever the final status. Callers read the status themselves. Removing
                    // entries while enumerating a ConcurrentDictionary is permitted.
                    foreach (var document in ValidatingDocuments
                                                 .Where(
                                                     document =>
                                                     !pendingDocuments.Data.Contains(document.Key.id)))
                    {
                        TaskCompletionSource<object> completion;
                        ValidatingDocuments.TryRemove(document.Key, out completion);
                        document.Value.TrySetResult(null);
                        StopValidationPollingIfNeededAsync();
                    }
                }
                catch (ServiceNotAvailableException)
                {
                }
                catch (TranslationException exception)
                {
                    // Any other translation error fails every current waiter with the same
                    // exception instead of retrying.
                    foreach (var document in ValidatingDocuments)
                    {
                        TaskCompletionSource<object> completion;
                        if (ValidatingDocuments.TryRemove(document.Key, out completion))
                        {
                            completion.TrySetException(exception);
                        }
                    }

                    StopValidationPollingIfNeededAsync();
                }
                catch (UnauthorizedAccessException exception)
                {
                    // An authorization failure is treated the same way: every waiter gets the
                    // exception.
                    foreach (var document in ValidatingDocuments)
                    {
                        TaskCompletionSource<object> completion;
                        if (ValidatingDocuments.TryRemove(document.Key, out completion))
                        {
                            completion.TrySetException(exception);
                        }
                    }

                    StopValidationPollingIfNeededAsync();
                }

                // This line is reached after a successful cycle, and also after
                // ServiceNotAvailableException, which keeps the waiters for the next cycle. Once
                // the token is cancelled, Delay throws TaskCanceledException and the loop ends.
                await Task.Delay(nextDelay, cancellationToken).ConfigureAwait(false);
            }
        }

        private static Frame MapFrame(Contracts.Frame frame)
        {
            // This checks a deserialized frame. Null frames, null text and null metadata entries
            // are protocol errors.
            if (frame == null)
            {
                throw new TranslationException();
            }

            if (frame.Text == null)
            {
                throw new TranslationException();
            }

            var metadata = frame.Metadata ?? new Dictionary<string, string>();
            if (metadata.Any(m => m.Key == null || m.Value == null))
            {
                throw new TranslationException();
            }

            // A missing comment becomes an empty string, matching the upload side, which sends an
            // empty comment as null.
            var comment = frame.Comment ?? string.Empty;

            return new Frame(frame.Text, metadata, comment);
        }

        private static async Task StartValidationPollingIfNeededAsync()
        {
            // Starts the poller at most once, and only while at least one waiter exists.
            await ValidationPollingLock.WaitAsync().ConfigureAwait(false);
            try
            {
                if (validationPolling != null)
                {
                    return;
                }

                // With no waiters there is nothing to poll. WaitForValidationFinishAsync adds its
                // entry before calling this method.
                if (ValidatingDocuments.IsEmpty)
                {
                    return;
                }

                validationPollingCancellation = new CancellationTokenSource();
                // This is not awaited. The task keeps running until
                // StopValidationPollingIfNeededAsync cancels it.
                validationPolling = KeepPendingValidationsUpToDateAsync(validationPollingCancellation.Token);
            }
            finally
            {
                ValidationPollingLock.Release();
            }
        }

        private static async void StopValidationPollingIfNeededAsync()
        {
            // Stops the poller only when no waiters remain. A waiter that arrives before the lock
            // is taken keeps it running.
            await ValidationPollingLock.WaitAsync().ConfigureAwait(false);
            try
            {
                if (validationPolling == null)
                {
                    return;
                }

                if (!ValidatingDocuments.IsEmpty)
                {
                    return;
                }

                // The loop is cancelled and then awaited, so it has ended before validationPolling
                // is cleared and a new loop may start.
                validationPollingCancellation.Cancel();
                try
                {
                    await validationPolling.ConfigureAwait(false);
                }
                catch (TaskCanceledException)
                {
                }

                validationPolling = null;
            }
            finally
            {
                ValidationPollingLock.Release();
            }
        }

        private static Document CreateOrGetInstance(int id, string name, CultureInfo language)
        {
            // A candidate is always built. The cache decides which instance for this ID is
            // returned.
            var instance = new Document(id, name, language);
            return ReferencedDocuments.GetOrSet(id, instance);
        }

        private async Task RequestValidationAsync(CancellationToken cancellationToken)
        {
            // Requests validation on the server. This takes one of the 10 shared validation slots.
            await ValidationThrottling.WaitAsync(cancellationToken).ConfigureAwait(false);
            try
            {
                var uri = string.Format("documents/{0}/validation", id);
                // The POST has an empty body. The document is identified only by the ID in the
                // path.
                var response = await Infrastructure.HttpClient.PostAsync(
                                        uri,
                                        new ByteArrayContent(new byte[0]),
                                        cancellationToken)
                                        .ConfigureAwait(false);
                // 404 and 409 are mapped to specific exceptions before the general error handling.
                if (response.StatusCode == HttpStatusCode.NotFound)
                {
                    throw new DocumentNotFoundException(
                              string.Format(
                                  "Document with ID {0} is not found on the server. "
                                  + "Maybe it was deleted intentionally or by a policy",
                                  id));
                }

                if (response.StatusCode == HttpStatusCode.Conflict)
                {
                    throw new InvalidOperationException(
                        "The validation has been already requested for a given document.");
                }

                response.HandleCommonErrors();
            }
            catch (Exception exception)
            {
                throw exception.MapHttpClientException(cancellationToken.IsCancellationRequested);
            }
            finally
            {
                ValidationThrottling.Release();
            }
        }

        // Note that this method does not throw ServiceNotAvailableException and DocumentNotFoundException
        // as safe operation to cancel validation.
        private async Task TryCancelValidationAsync()
        {
            // No token is taken, so the cancel is still sent after the caller's token has fired.
            await CancellationThrottling.WaitAsync().ConfigureAwait(false);
            try
            {
                try
                {
                    var uri = string.Format("documents/{0}/validation", id);
                    await Infrastructure.HttpClient.DeleteAsync(uri).ConfigureAwait(false);
                }
                catch (Exception exception)
                {
                    // False is passed because this call has no token of its own to report.
                    throw exception.MapHttpClientException(false);
                }
            }
            catch (TranslationException)
            {
                // A task can be completed or not found by the time we cancel it so this is safe to ignore.
            }
            catch (UnauthorizedAccessException)
            {
                // All expected cases are mapped to known exceptions, but HttpRequestException is too wide.
            }
            finally
            {
                CancellationThrottling.Release();
            }
        }

        private async Task WaitForValidationFinishAsync(CancellationToken cancellationToken)
        {
            // The entry is added before the poller is started, because the poller does not start
            // without waiters. Calls for the same instance share one completion.
            var validationWaiting = ValidatingDocuments.GetOrAdd(this, d => new TaskCompletionSource<object>());
            await StartValidationPollingIfNeededAsync().ConfigureAwait(false);

            // The token is turned into a task, so cancellation ends this wait but leaves the
            // shared entry for the poller to complete.
            var cancellationWaiting = new TaskCompletionSource<object>();
            // The registration is disposed after the wait so the callback does not outlive it.
            using (cancellationToken.Register(() => cancellationWaiting.TrySetCanceled()))
            {
                var finished = await Task.WhenAny(validationWaiting.Task, cancellationWaiting.Task).ConfigureAwait(false);
                // Awaiting the finished task rethrows its outcome: TaskCanceledException on
                // cancellation, or the exception set by the poller.
                await finished.ConfigureAwait(false);
            }
        }
    }
}
