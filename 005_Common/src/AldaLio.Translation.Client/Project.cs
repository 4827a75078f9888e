using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Net.Http;
using System.Runtime.Serialization;
using System.Runtime.Serialization.Json;
using System.Threading;
using System.Threading.Tasks;
using AldaLio.Translation.Client.Contracts;

namespace AldaLio.Translation.Client
{
    /// <summary>
    /// Client-side view of a translation project. A single static polling loop serves every waiting
    /// creation and every tracked project, and it runs only while at least one of them exists.
    /// </summary>
    public class Project
    {
        /// <summary>
        /// The limit is fetched again once the value from Limits expires; see
        /// GetMaxDocumentsPerProject.
        /// </summary>
        private static readonly AsyncExpirableLazy<int> ExpirableMaxDocumentsPerProject = new AsyncExpirableLazy<int>(GetMaxDocumentsPerProject);
        /// <summary>
        /// Names are padded to one width for alignment. The padding is trimmed before CultureInfo
        /// is created.
        /// </summary>
        private static readonly string[] SupportedLanguageNames =
        {
            "af     ",
            "ar-AE  ",
            "ar-BH  ",
            "ar-DZ  ",
            "ar-EG  ",
            "ar-JO  ",
            "ar-KW  ",
            "ar-LB  ",
            "ar-LY  ",
            "ar-MA  ",
            "ar-OM  ",
            "ar-QA  ",
            "ar-SA  ",
            "ar-SY  ",
            "ar-TN  ",
            "ar-YE  ",
            "az-Latn",
            "be     ",
            "bg     ",
            "ca     ",
            "cs     ",
            "da     ",
            "de-AT  ",
            "de-CH  ",
            "de-DE  ",
            "de-LI  ",
            "de-LU  ",
            "el     ",
            "en-AU  ",
            "en-BZ  ",
            "en-CA  ",
            "en-GB  ",
            "en-IE  ",
            "en-JM  ",
            "en-NZ  ",
            "en-TT  ",
            "en-US  ",
            "en-ZA  ",
            "es-AR  ",
            "es-BO  ",
            "es-CL  ",
            "es-CO  ",
            "es-CR  ",
            "es-DO  ",
            "es-EC  ",
            "es-ES  ",
            "es-GT  ",
            "es-HN  ",
            "es-MX  ",
            "es-NI  ",
            "es-PA  ",
            "es-PE  ",
            "es-PR  ",
            "es-PY  ",
            "es-SV  ",
            "es-UY  ",
            "es-VE  ",
            "et     ",
            "eu     ",
            "fa     ",
            "fi     ",
            "fr-BE  ",
            "fr-CA  ",
            "fr-CH  ",
            "fr-FR  ",
            "fr-LU  ",
            "ga     ",
            "gd     ",
            "he     ",
            "hi     ",
            "hr     ",
            "hu     ",
            "hy     ",
            "id     ",
            "is     ",
            "it-CH  ",
            "it-IT  ",
            "ja     ",
            "ka     ",
            "kk     ",
            "ko     ",
            "lt     ",
            "lv     ",
            "mk     ",
            "ms     ",
            "mt     ",
            "nb     ",
            "nl-BE  ",
            "nl-NL  ",
            "nn     ",
            "pl     ",
            "pt-BR  ",
            "pt-PT  ",
            "ro     ",
            "ru     ",
            "sk     ",
            "sl     ",
            "sq     ",
            "sr-Cyrl",
            "sr-Latn",
            "sv-FI  ",
            "sv-SE  ",
            "th     ",
            "tr     ",
            "uk     ",
            "ur     ",
            "vi     ",
            "zh-CN  ",
            "zh-HK  ",
            "zh-SG  ",
            "zh-TW  "
        };

        /// <summary>
        /// Built once on first access. A culture the runtime cannot create is skipped, so the list
        /// can be shorter than SupportedLanguageNames.
        /// </summary>
        private static readonly Lazy<IReadOnlyList<CultureInfo>> SupportedLanguagesLazy =
            new Lazy<IReadOnlyList<CultureInfo>>(
                () =>
                {
                    List<CultureInfo> languages = new List<CultureInfo>();
                    foreach (string language in SupportedLanguageNames)
                    {
                        try
                        {
                            // TrimEnd removes the alignment padding, so "af     " becomes "af".
                            CultureInfo languageInfo = new CultureInfo(language.TrimEnd(' '));
                            languages.Add(languageInfo);
                        }
                        catch (CultureNotFoundException)
                        {
                            // All supported language cultures must be available in .NET framework on all supported platforms.
                            // If CultureInfo for some of them could not be created .NET framework is broken.
                        }
                    }

                    return languages;
                }
            );

        /// <summary>
        /// Waiters for projects still being created. CreatingProject does not override Equals, so
        /// keys compare by reference, and two waits on the same correlation ID get separate
        /// entries.
        /// </summary>
        private static readonly ConcurrentDictionary<CreatingProject, TaskCompletionSource<object>> CreatingProjects =
            new ConcurrentDictionary<CreatingProject, TaskCompletionSource<object>>();

        /// <summary>
        /// Projects the polling loop refreshes. It is used as a concurrent set, and the values are
        /// always null.
        /// </summary>
        private static readonly ConcurrentDictionary<Project, object> TrackingProjects = new ConcurrentDictionary<Project, object>();

        /// <summary>
        /// Allows one start or stop at a time. polling and pollingCancellation change only while it
        /// is held.
        /// </summary>
        private static readonly SemaphoreSlim PollingLock = new SemaphoreSlim(1, 1);
        private static Task polling;
        private static CancellationTokenSource pollingCancellation;

        private static readonly WeakCache<string, Project> ReferencedProjects = new WeakCache<string, Project>();

        /// <summary>
        /// Completed when the project reaches Finished or Cancelled. WaitForFinishAsync hands out
        /// its task.
        /// </summary>
        private readonly TaskCompletionSource<object> finish = new TaskCompletionSource<object>();
        /// <summary>
        /// Guards document redelivery in RedeliverDocumentsAsync.
        /// </summary>
        private readonly object updateLock = new object();

        private readonly string correlationId;
        private readonly int id;
        private readonly Uri url;
        private readonly string title;
        private readonly List<Assignment> assignments;
        private ProjectStatus status;

        private Project(string correlationId, int id, Uri url, string title, ProjectStatus status, IEnumerable<Assignment> assignments)
        {
            this.correlationId = correlationId;
            this.id = id;
            this.url = url;
            this.title = title;
            // This runs before assignments is set. A Finished or Cancelled status completes finish
            // during construction.
            UpdateStatus(status);
            this.assignments = assignments.ToList();
        }

        /// <summary>
        /// Gets currently supported langauges for text translation.
        /// </summary>
        /// <remarks>
        /// <para>List of supported languages may vary depending on the asigned edge node.
        /// Check <see cref="ProjectCreationOptions.TargetLanguages"/> against result of this call.</para>
        /// <para>This member is thread-safe.</para>
        /// </remarks>
        public static IReadOnlyList<CultureInfo> SupportedLanguages
        {
            get { return SupportedLanguagesLazy.Value; }
        }

        /// <summary>
        /// Gets an asynchronous method that returns a number of maximum documents allowed per project for the account.
        /// </summary>
        /// <seealso cref="CreateAsync(IReadOnlyCollection{ValidatedDocument}, IReadOnlyCollection{CultureInfo}, string, string, string, string, DateTimeOffset, InvoicingAccount, Terminology)"/>
        /// .
        public static Lazy<Task<int>> MaxDocumentsPerProject
        {
            get { return ExpirableMaxDocumentsPerProject.Value; }
        }

        /// <summary>
        /// Gets an internal unique identifier of the project.
        /// </summary>
        public int Id
        {
            get { return id; }
        }

        /// <summary>
        /// Gets a URL of the project. A user should be able to open it to see the project management UI.
        /// </summary>
        public Uri Url
        {
            get { return url; }
        }

        /// <summary>
        /// Gets a correlation identifiers of the project.
        /// </summary>
        public string CorrelationId
        {
            get { return correlationId; }
        }

        /// <summary>
        /// Gets a name of the project.
        /// </summary>
        public string Title
        {
            get { return title; }
        }

        /// <summary>
        /// Gets a list of assignments for specific translation tasks.
        /// </summary>
        /// <remarks>
        /// A document could be translated in one or multiple languages. A project will have as many
        /// assignments as target languages specified in the project creation.
        /// </remarks>
        public IReadOnlyList<Assignment> Assignments
        {
            get { return assignments; }
        }

        /// <summary>
        /// Gets a status of the project.
        /// </summary>
        public ProjectStatus Status
        {
            get { return status; }
        }

        public static Task<Project> CreateDemoAsync(
            ValidatedDocument sourceDocument,
            CultureInfo targetLanguage,
            string correlationId
        )
        {
            return CreateDemoAsync(sourceDocument, targetLanguage, correlationId, CancellationToken.None);
        }

        public static async Task<Project> CreateDemoAsync(
            ValidatedDocument sourceDocument,
            CultureInfo targetLanguage,
            string correlationId,
            CancellationToken cancellationToken
        )
        {
            if (sourceDocument == null)
            {
                throw new ArgumentNullException("sourceDocument");
            }

            if (targetLanguage == null)
            {
                throw new ArgumentNullException("targetLanguage");
            }

            return await CreateDemoAsync(
                new[] {sourceDocument},
                new[] {targetLanguage},
                correlationId,
                cancellationToken
            ).ConfigureAwait(false);
        }

        public static Task<Project> CreateDemoAsync(
            IReadOnlyCollection<ValidatedDocument> sourceDocuments,
            IReadOnlyCollection<CultureInfo> targetLanguages,
            string correlationId
        )
        {
            return CreateDemoAsync(sourceDocuments, targetLanguages, correlationId, CancellationToken.None);
        }

        public static async Task<Project> CreateDemoAsync(
            IReadOnlyCollection<ValidatedDocument> sourceDocuments,
            IReadOnlyCollection<CultureInfo> targetLanguages,
            string correlationId,
            CancellationToken cancellationToken
        )
        {
            // Checked here because Count is used below, before the inner overload validates
            // anything.
            if (targetLanguages == null)
            {
                throw new ArgumentNullException("targetLanguages");
            }

            // Each target language adds two polling delays to the earliest allowed deadline. With
            // a 30 s DefaultPollingDelay and 3 languages: 60 s × 3 = 3 minutes from now.
            TimeSpan bufferForProject = new TimeSpan(Settings.DefaultPollingDelay.Ticks * 2);
            var minimumDelayImposedByTranslationAgency = new TimeSpan(bufferForProject.Ticks * targetLanguages.Count);
            var minimumDeadline = DateTimeOffset.UtcNow + minimumDelayImposedByTranslationAgency;
            return await CreateDemoAsync(sourceDocuments, targetLanguages, correlationId, minimumDeadline, cancellationToken)
                .ConfigureAwait(false);
        }

        public static Task<Project> CreateDemoAsync(
            IReadOnlyCollection<ValidatedDocument> sourceDocuments,
            IReadOnlyCollection<CultureInfo> targetLanguages,
            string correlationId,
            DateTimeOffset deadline
        )
        {
            return CreateDemoAsync(sourceDocuments, targetLanguages, correlationId, deadline, CancellationToken.None);
        }

        public static async Task<Project> CreateDemoAsync(
            IReadOnlyCollection<ValidatedDocument> sourceDocuments,
            IReadOnlyCollection<CultureInfo> targetLanguages,
            string correlationId,
            DateTimeOffset deadline,
            CancellationToken cancellationToken
        )
        {
            if (sourceDocuments == null)
            {
                throw new ArgumentNullException("sourceDocuments");
            }

            if (targetLanguages == null)
            {
                throw new ArgumentNullException("targetLanguages");
            }

            // Both lists are fetched before either is checked. A demo project uses the first
            // account and the first terminology, and an empty list raises ArgumentException.
            IReadOnlyList<InvoicingAccount> accounts = await InvoicingAccount.AvailableAccounts.Value.ConfigureAwait(false);
            IReadOnlyList<Terminology> terminologies = await Terminology.AvailableTerminologies.Value.ConfigureAwait(false);
            InvoicingAccount account = accounts.FirstOrDefault();
            if (account == null)
            {
                throw new ArgumentException("No account is available for sending invoices.");
            }

            Terminology terminology = terminologies.FirstOrDefault();
            if (terminology == null)
            {
                throw new ArgumentException("No terminology is available.");
            }

            // A demo project has a fixed title, an empty briefing and purchase order number, no
            // work area and the default product.
            return await CreateAsync(
                    sourceDocuments,
                    targetLanguages,
                    correlationId,
                    "API 2G translation",
                    String.Empty,
                    String.Empty,
                    deadline,
                    WorkArea.Empty,
                    Product.Default,
                    account,
                    terminology,
                    demo: true,
                    cancellationToken: cancellationToken
                )
                .ConfigureAwait(false);
        }

        /// <summary>
        /// Creates a project on the server and starts it for processing.
        /// </summary>
        /// <param name="sourceDocuments">Documents to translate.</param>
        /// <param name="targetLanguages">List of target languages for translation.</param>
        /// <param name="correlationId">Unique correlation ID for the project.</param>
        /// <param name="title">Name of the project.</param>
        /// <param name="briefing">Notes for the translation agency (e.g. specify tone of voice or target mercet).</param>
        /// <param name="purchaseOrderNumber">Optional purchase order number. It is included into all invoices.</param>
        /// <param name="deadline">Deadline for translation.</param>
        /// <param name="account">Invoicing account to be used for project invoices.</param>
        /// <param name="terminology">Terminology to be used for project.</param>
        /// <returns>Send translation project.</returns>
        /// <remarks>
        /// <para>Use <see cref="WaitForCreationAsync(string,CancellationToken)"/> or <see cref="WaitForFinishAsync()"/> to wait
        /// until a project is ready for translation or completely translated respectively.</para>
        /// <para>This method is thread-safe.</para>
        /// </remarks>
        /// <exception cref="TooManyRequestsException">Too many projects where started in the current period.</exception>
        /// <exception cref="LanguagePairIsNotSupportedException"><paramref name="targetLanguages"/> contains a language
        /// that translation server cannot translate the documents to.</exception>
        /// <exception cref="CorrelationIdAlreadyUsedException"><paramref name="correlationId"/> has been already used
        /// for another project on this server.</exception>
        /// <exception cref="TranslationException">An unclassified error occurred on the server.</exception>
        /// <exception cref="ArgumentNullException"><para><paramref name="sourceDocuments"/> is <c>null</c>.</para>
        /// <para>-or-</para><para><paramref name="targetLanguages"/> is <c>null</c>.</para>
        /// <para>-or-</para><para><paramref name="correlationId"/> is <c>null</c>.</para>
        /// <para>-or-</para><para><paramref name="title"/> is <c>null</c>.</para>
        /// <para>-or-</para><para><paramref name="briefing"/> is <c>null</c>.</para>
        /// <para>-or-</para><para><paramref name="purchaseOrderNumber"/> is <c>null</c>.</para></exception>
        /// <exception cref="ArgumentException"><paramref name="sourceDocuments"/> is empty or contains <c>null</c>.
        /// <para>Number of documents in the project exceeds <see cref="MaxDocumentsPerProject"/>.</para>
        /// <para>One or more documents in <paramref name="sourceDocuments"/> contains errors,
        /// discovered during the validation.</para>
        /// <para>Documents are written in multiple languages.</para></para>
        /// <para>-or-</para>
        /// <para><paramref name="targetLanguages"/> is empty or null.</para>
        /// <para>-or-</para>
        /// <para><paramref name="correlationId"/> is empty.</para>
        /// <para>-or-</para>
        /// <para><paramref name="title"/> is empty.</para>
        /// <para>-or-</para>
        /// <para><paramref name="deadline"/> is not a future date.</para>
        /// <para>-or-</para>
        /// <para><paramref name="account"/> is <c>null</c>.</para>
        /// <para>-or-</para>
        /// <para><paramref name="terminology"/> is <c>null</c>.</para>
        /// <para>-or-</para>
        /// <para>Number of documents in the project exceeds <see cref="MaxDocumentsPerProject"/>.</para>
        /// <para>-or-</para>
        /// <para><paramref name="sourceDocuments"/> contains more than one document with the same ID.</para>
        /// <para>-or-</para>
        /// <para><paramref name="targetLanguages"/> contains duplicate languages.</para>
        /// <para>-or-</para>
        /// <para><paramref name="correlationId"/> is too long.</para>
        /// <para>-or-</para>
        /// <para><paramref name="title"/> is too long.</para>
        /// <para>-or-</para>
        /// <para><paramref name="briefing"/> is too long.</para>
        /// <para>-or-</para>
        /// <para><paramref name="purchaseOrderNumber"/> is too long.</para></exception>
        public static Task<Project> CreateAsync(
            IReadOnlyCollection<ValidatedDocument> sourceDocuments,
            IReadOnlyCollection<CultureInfo> targetLanguages,
            string correlationId,
            string title,
            string briefing,
            string purchaseOrderNumber,
            DateTimeOffset deadline,
            InvoicingAccount account,
            Terminology terminology
        )
        {
            return CreateAsync(sourceDocuments, targetLanguages, correlationId, title, briefing, purchaseOrderNumber, deadline, account, terminology, CancellationToken.None);
        }

        public static Task<Project> CreateAsync(
            IReadOnlyCollection<ValidatedDocument> sourceDocuments,
            IReadOnlyCollection<CultureInfo> targetLanguages,
            string correlationId,
            string title,
            string briefing,
            string purchaseOrderNumber,
            DateTimeOffset deadline,
            InvoicingAccount account,
            Terminology terminology,
            CancellationToken cancellationToken
        )
        {
            return CreateAsync(sourceDocuments, targetLanguages, correlationId, title, briefing, purchaseOrderNumber, deadline, account, terminology, Product.Default, WorkArea.Empty, cancellationToken);
        }
        
        public static Task<Project> CreateAsync(
            IReadOnlyCollection<ValidatedDocument> sourceDocuments,
            IReadOnlyCollection<CultureInfo> targetLanguages,
            string correlationId,
            string title,
            string briefing,
            string purchaseOrderNumber,
            DateTimeOffset deadline,
            InvoicingAccount account,
            Terminology terminology,
            Product product,
            WorkArea workArea
        )
        {
            return CreateAsync(sourceDocuments, targetLanguages, correlationId, title, briefing, purchaseOrderNumber, deadline, account, terminology, product, workArea, CancellationToken.None);
        }

        /// <summary>
        /// Sends translation project.
        /// </summary>
        /// <param name="sourceDocuments">Documents to translate.</param>
        /// <param name="targetLanguages">List of target languages for translation.</param>
        /// <param name="correlationId">Unique correlation ID for the project.</param>
        /// <param name="title">Name of the project.</param>
        /// <param name="briefing">Notes for the translation agency (e.g. specify tone of voice or target mercet).</param>
        /// <param name="purchaseOrderNumber">Optional purchase order number. It is included into all invoices.</param>
        /// <param name="deadline">Deadline for translation.</param>
        /// <param name="account">Invoicing account to be used for project invoices.</param>
        /// <param name="terminology">Terminology to be used for project.</param>
        /// <param name="product">Product to be used for project.</param>
        /// <param name="workArea">Work area of the project.</param>
        /// <param name="cancellationToken">An event that can be raised to stop the call before it completes.</param>
        /// <returns>Send translation project.</returns>
        /// <remarks>
        /// <para>Use <see cref="WaitForCreationAsync(string)"/> or <see cref="WaitForFinishAsync()"/> to wait
        /// until a project is ready for translation or completely translated respectively.</para>
        /// <para>This member is thread-safe.</para>
        /// </remarks>
        /// <exception cref="TooManyRequestsException">Too many projects where started in the current period.</exception>
        /// <exception cref="LanguagePairIsNotSupportedException"><paramref name="targetLanguages"/> contains a language
        /// that translation server cannot translate the documents to.</exception>
        /// <exception cref="CorrelationIdAlreadyUsedException"><paramref name="correlationId"/> has been already used
        /// for another project on this server.</exception>
        /// <exception cref="TranslationException">An unclassified error occurred on the server.</exception>
        /// <exception cref="TaskCanceledException"><paramref name="cancellationToken"/> was canceled.</exception>
        /// <exception cref="ArgumentNullException"><para><paramref name="sourceDocuments"/> is <c>null</c>.</para>
        /// <para>-or-</para><para><paramref name="targetLanguages"/> is <c>null</c>.</para>
        /// <para>-or-</para><para><paramref name="correlationId"/> is <c>null</c>.</para>
        /// <para>-or-</para><para><paramref name="title"/> is <c>null</c>.</para>
        /// <para>-or-</para><para><paramref name="briefing"/> is <c>null</c>.</para>
        /// <para>-or-</para><para><paramref name="purchaseOrderNumber"/> is <c>null</c>.</para></exception>
        /// <exception cref="ArgumentException"><paramref name="sourceDocuments"/> is empty or contains <c>null</c>.
        /// <para>Number of documents in the project exceeds <see cref="MaxDocumentsPerProject"/>.</para>
        /// <para>One or more documents in <paramref name="sourceDocuments"/> contains errors,
        /// discovered during the validation.</para>
        /// <para>Documents are written in multiple languages.</para></para>
        /// <para>-or-</para>
        /// <para><paramref name="targetLanguages"/> is empty or null.</para>
        /// <para>-or-</para>
        /// <para><paramref name="correlationId"/> is empty.</para>
        /// <para>-or-</para>
        /// <para><paramref name="title"/> is empty.</para>
        /// <para>-or-</para>
        /// <para><paramref name="deadline"/> is not a future date.</para>
        /// <para>-or-</para>
        /// <para><paramref name="account"/> is <c>null</c>.</para>
        /// <para>-or-</para>
        /// <para><paramref name="terminology"/> is <c>null</c>.</para>
        /// <para>-or-</para>
        /// <para>Number of documents in the project exceeds <see cref="MaxDocumentsPerProject"/>.</para>
        /// <para>-or-</para>
        /// <para><paramref name="sourceDocuments"/> contains more than one document with the same ID.</para>
        /// <para>-or-</para>
        /// <para><paramref name="targetLanguages"/> contains duplicate languages.</para>
        /// <para>-or-</para>
        /// <para><paramref name="correlationId"/> is too long.</para>
        /// <para>-or-</para>
        /// <para><paramref name="title"/> is too long.</para>
        /// <para>-or-</para>
        /// <para><paramref name="briefing"/> is too long.</para>
        /// <para>-or-</para>
        /// <para><paramref name="purchaseOrderNumber"/> is too long.</para></exception>
        public static Task<Project> CreateAsync(
            IReadOnlyCollection<ValidatedDocument> sourceDocuments,
            IReadOnlyCollection<CultureInfo> targetLanguages,
            string correlationId,
            string title,
            string briefing,
            string purchaseOrderNumber,
            DateTimeOffset deadline,
            InvoicingAccount account,
            Terminology terminology,
            Product product,
            WorkArea workArea,
            CancellationToken cancellationToken
        )
        {
            // The private overload takes workArea before product, the reverse of the public order.
            return CreateAsync(sourceDocuments, targetLanguages, correlationId, title, briefing, purchaseOrderNumber, deadline, workArea, product, account, terminology, false, cancellationToken);
        }

        /// <summary>
        /// Gets a translation project that is being created.
        /// </summary>
        /// <param name="correlationId">Correlation ID of a project passed in <see cref="CreateAsync(IReadOnlyCollection{ValidatedDocument},IReadOnlyCollection{CultureInfo},String,String,String,String,DateTimeOffset,InvoicingAccount,Terminology)"/>.</param>
        /// <returns>Translation project.</returns>
        /// <exception cref="TooManyRequestsException">Too many projects where started in the current period.</exception>
        /// <exception cref="ProjectNotFoundException">Project with <paramref name="correlationId"/> is not found on
        /// the server. Maybe it was deleted intentionally or by a policy.</exception>
        /// <exception cref="TranslationException">An unclassified error occurred on the server.</exception>
        /// <remarks>
        /// <para>Use <see cref="WaitForFinishAsync()"/> to wait
        /// until a project is completely done.</para>
        /// <para>This method is thread-safe.</para>
        /// </remarks>
        public static Task<Project> WaitForCreationAsync(string correlationId)
        {
            return WaitForCreationAsync(correlationId, CancellationToken.None);
        }

        /// <summary>
        /// Gets a translation project that is being created.
        /// </summary>
        /// <param name="correlationId">Correlation ID of a project passed in <see cref="CreateAsync(IReadOnlyCollection{ValidatedDocument},IReadOnlyCollection{CultureInfo},String,String,String,String,DateTimeOffset,InvoicingAccount,Terminology)"/>.</param>
        /// <param name="cancellationToken">An event that can be raised to stop the call before it completes.</param>
        /// <returns>Translation project.</returns>
        /// <exception cref="TooManyRequestsException">Too many projects where started in the current period.</exception>
        /// <exception cref="ProjectNotFoundException">Project with <paramref name="correlationId"/> is not found on
        /// the server. Maybe it was deleted intentionally or by a policy.</exception>
        /// <exception cref="TranslationException">An unclassified error occurred on the server.</exception>
        /// <exception cref="TaskCanceledException"><paramref name="cancellationToken"/> was canceled.</exception>
        /// <remarks>
        /// <para>Use <see cref="WaitForFinishAsync()"/> to wait
        /// until a project is completely done.</para>
        /// <para>This method is thread-safe.</para>
        /// </remarks>
        public static async Task<Project> WaitForCreationAsync(string correlationId, CancellationToken cancellationToken)
        {
            if (correlationId == null)
            {
                throw new ArgumentNullException("correlationId");
            }

            // Only the empty string is rejected; whitespace is passed to the server as given.
            if (correlationId == String.Empty)
            {
                throw new ArgumentException("Correlation ID cannot be empty.");
            }

            // A cached instance is returned as it is, without a server call and without waiting.
            Project syncedProject = ReferencedProjects.Get(correlationId);
            if (syncedProject != null)
            {
                return syncedProject;
            }

            // Active means the project is still being created. The polling loop reports when it
            // leaves Active, and the info is then read again because this answer is stale.
            var projectInfo = await GetInfoAsync(correlationId, cancellationToken).ConfigureAwait(false);
            if (projectInfo.Status == Contracts.ProjectStatus.Active)
            {
                await WaitForCreationInternalAsync(correlationId, cancellationToken).ConfigureAwait(false);
            }

            projectInfo = await GetInfoAsync(correlationId, cancellationToken).ConfigureAwait(false);
            // A project still Active after the wait is treated as a server error.
            if (projectInfo.Status == Contracts.ProjectStatus.Active)
            {
                throw new TranslationException();
            }

            return await CreateOrGetInstanceAsync(projectInfo).ConfigureAwait(false);
        }

        /// <summary>
        /// Gets an existing translation project.
        /// </summary>
        /// <param name="correlationId">Correlation ID of the project to find.</param>
        /// <returns>Translation project.</returns>
        /// <exception cref="TooManyRequestsException">Too many projects where started in the current period.</exception>
        /// <exception cref="ProjectNotFoundException">Project with <paramref name="correlationId"/> is not found on
        /// the server.</exception>
        /// <exception cref="TranslationException">An unclassified error occurred on the server.</exception>
        /// <exception cref="ArgumentNullException"><paramref name="correlationId"/> is <c>null</c>.</exception>
        /// <exception cref="ArgumentException"><paramref name="correlationId"/> is empty.</exception>
        /// <remarks><para>This member is thread-safe.</para></remarks>
        public static Task<Project> FindAsync(string correlationId)
        {
            return FindAsync(correlationId, CancellationToken.None);
        }

        /// <summary>
        /// Gets an existing translation project.
        /// </summary>
        /// <param name="correlationId">Correlation ID of the project to find.</param>
        /// <param name="cancellationToken">An event that can be raised to stop the call before it completes.</param>
        /// <returns>Translation project.</returns>
        /// <exception cref="TooManyRequestsException">Too many projects where started in the current period.</exception>
        /// <exception cref="ProjectNotFoundException">Project with <paramref name="correlationId"/> is not found on
        /// the server.</exception>
        /// <exception cref="TranslationException">An unclassified error occurred on the server.</exception>
        /// <exception cref="TaskCanceledException"><paramref name="cancellationToken"/> was canceled.</exception>
        /// <exception cref="ArgumentNullException"><paramref name="correlationId"/> is <c>null</c>.</exception>
        /// <exception cref="ArgumentException"><paramref name="correlationId"/> is empty.</exception>
        /// <remarks><para>This member is thread-safe.</para></remarks>
        public static async Task<Project> FindAsync(string correlationId, CancellationToken cancellationToken)
        {
            if (correlationId == null)
            {
                throw new ArgumentNullException("correlationId");
            }

            if (correlationId == String.Empty)
            {
                throw new ArgumentException("Correlation ID cannot be empty.");
            }

            Project referencedProject = ReferencedProjects.Get(correlationId);
            if (referencedProject != null)
            {
                // A cached project reads its finished documents from the server again before it is
                // returned.
                await referencedProject.RedeliverDocumentsAsync(cancellationToken).ConfigureAwait(false);
                return referencedProject;
            }

            var projectInfo = await GetInfoAsync(correlationId, cancellationToken).ConfigureAwait(false);
            // FindAsync does not wait for creation. A project still being created raises
            // InvalidOperationException; WaitForCreationAsync is the call that waits.
            if (projectInfo.Status == Contracts.ProjectStatus.Active)
            {
                throw new InvalidOperationException();
            }

            return await CreateOrGetInstanceAsync(projectInfo).ConfigureAwait(false);
        }

        /// <summary>
        /// Waits until project is completely translated.
        /// </summary>
        /// <returns>The task object that will be completed when project is finished.</returns>
        /// <exception cref="TooManyRequestsException">Too many projects where started in the current period.</exception>
        /// <exception cref="ProjectInProgressException">Project does not exist yet. Call <see cref="Project.WaitForCreationAsync(string)"/>
        /// to wait until a project is created.</exception>
        /// <exception cref="TranslationCanceledException">Translation was canceled by translation agency.</exception>
        /// <exception cref="TranslationException">An unclassified error occurred on the server.</exception>
        public Task WaitForFinishAsync()
        {
            // Faults with TranslationCanceledException when the project becomes Cancelled.
            return finish.Task;
        }

        /// <summary>
        /// Waits until project is completely translated.
        /// </summary>
        /// <param name="cancellationToken">An event that can be raised to stop the call before it completes.</param>
        /// <returns>The task object that will be completed when project is finished.</returns>
        /// <exception cref="TooManyRequestsException">Too many projects where started in the current period.</exception>
        /// <exception cref="ProjectInProgressException">Project does not exist yet. Call <see cref="Project.WaitForCreationAsync(string)"/>
        /// to wait until a project is created.</exception>
        /// <exception cref="TranslationCanceledException">Translation was canceled by translation agency.</exception>
        /// <exception cref="TranslationException">An unclassified error occurred on the server.</exception>
        public Task WaitForFinishAsync(CancellationToken cancellationToken)
        {
            return finish.Task.WithCancellation(cancellationToken);
        }

        /// <summary>
        /// Synchronously starts polling of pending projects if there are any.
        /// </summary>
        internal static void StartPollingIfNeeded()
        {
            try
            {
                // Blocks the caller. The AggregateException from Wait is unwrapped so callers get
                // the same exception type as on the async path.
                StartPollingIfNeededAsync().Wait();
            }
            catch (AggregateException e)
            {
                throw e.InnerException;
            }
        }

        /// <summary>
        /// Checks every argument before any request is sent. It then posts the project, waits until
        /// polling sees it leave Active, and builds the local instance.
        /// </summary>
        private static async Task<Project> CreateAsync(
            IReadOnlyCollection<ValidatedDocument> sourceDocuments,
            IReadOnlyCollection<CultureInfo> targetLanguages,
            string correlationId,
            string title,
            string briefing,
            string purchaseOrderNumber,
            DateTimeOffset deadline,
            WorkArea workArea,
            Product product,
            InvoicingAccount account,
            Terminology terminology,
            bool demo,
            CancellationToken cancellationToken)
        {
            if (sourceDocuments == null)
            {
                throw new ArgumentNullException("sourceDocuments");
            }

            // A null element is reported as ArgumentNullException on the whole collection.
            if (sourceDocuments.Any(d => d == null))
            {
                throw new ArgumentNullException("sourceDocuments");
            }

            if (!sourceDocuments.Any())
            {
                throw new ArgumentException("At least one source document must be included into a project.");
            }

            int documentCount = sourceDocuments.Count;
            // Only this check needs a server round trip, so it can fail with a server error even
            // for input that later checks would reject.
            int maxDocumentsCount = await MaxDocumentsPerProject.Value.ConfigureAwait(false);
            if (documentCount > maxDocumentsCount)
            {
                throw new ArgumentException("A project cannot contain more than Project.MaxDocumentsPerProject documents.");
            }

            // The cast to int? lets FirstOrDefault return null when no ID repeats. Without it the
            // result would be 0, which could be a real ID.
            int? duplicateSourceDocumentId = sourceDocuments.GroupBy(document => document.Id)
                .Where(group => group.Count() > 1)
                .Select(group => (int?)group.Key)
                .FirstOrDefault();
            if (duplicateSourceDocumentId.HasValue)
            {
                throw new ArgumentException(String.Format("The source document with ID {0} is included more than once.", duplicateSourceDocumentId.Value));
            }

            ValidatedDocument invalidDocument = sourceDocuments.FirstOrDefault(d => d.Status != DocumentValidationStatus.Succeeded);
            if (invalidDocument != null)
            {
                throw new ArgumentException(String.Format("Document with ID {0} contains errors, discovered during validation.", invalidDocument.Id));
            }

            // Documents with no detected language are ignored here. One known language mixed with
            // unknown ones is allowed.
            bool differentLanguages = sourceDocuments.Where(document => document.Language != null).GroupBy(document => document.Language).Count() > 1;
            if (differentLanguages)
            {
                throw new ArgumentException("Documents are written in different languages, which is not allowed. Create separate projects for documents, written in other languages.");
            }

            if (targetLanguages == null)
            {
                throw new ArgumentNullException("targetLanguages");
            }

            if (targetLanguages.Any(l => l == null))
            {
                throw new ArgumentNullException("targetLanguages");
            }

            if (!targetLanguages.Any())
            {
                throw new ArgumentException("At least one target language must be specified for translation.");
            }

            foreach (CultureInfo targetLanguage in targetLanguages)
            {
                // Uses CultureInfo.Equals against the runtime-created list, so "en" does not match
                // "en-US".
                bool supported = SupportedLanguages.Any(supportedLanguage => supportedLanguage.Equals(targetLanguage));
                if (!supported)
                {
                    throw new ArgumentException(
                        String.Format(
                            "The target language {0} is not supported for translation. Verify language against Project.SupportedLanguages list.",
                            targetLanguage.Name
                        )
                    );
                }
            }

            // Duplicates are detected by culture name.
            string duplicateTargetLanguage = targetLanguages
                .GroupBy(language => language.Name)
                .Where(group => group.Count() > 1)
                .Select(group => group.Key)
                .FirstOrDefault();
            if (duplicateTargetLanguage != null)
            {
                throw new ArgumentException(String.Format(
                    "The target language {0} is included more than once.",
                    duplicateTargetLanguage
                ));
            }

            // The source language comes from the first document. If that language is null, this
            // check is skipped.
            CultureInfo sourceLanguage = sourceDocuments.First().Language;
            if (sourceLanguage != null && targetLanguages.Any(targetLanguage => targetLanguage.Equals(sourceLanguage)))
            {
                throw new ArgumentException("Documents are already written in one of the target languages.");
            }

            if (correlationId == null)
            {
                throw new ArgumentNullException("correlationId");
            }

            if (correlationId == String.Empty)
            {
                throw new ArgumentException("Correlation ID cannot be empty. It will be not possible to find it later.");
            }

            if (title == null)
            {
                throw new ArgumentNullException("title");
            }

            if (title == String.Empty)
            {
                throw new ArgumentException("Project name cannot be empty.");
            }

            // Briefing and purchase order number may be empty; only null is rejected.
            if (briefing == null)
            {
                throw new ArgumentNullException("briefing");
            }

            if (purchaseOrderNumber == null)
            {
                throw new ArgumentNullException("purchaseOrderNumber");
            }

            // DateTimeOffset compares absolute instants, so the offset the caller used does not
            // matter.
            if (deadline <= DateTimeOffset.UtcNow)
            {
                throw new ArgumentException("Deadline must be a future date.");
            }
            
            if (workArea == null)
            {
                throw new ArgumentNullException("workArea");
            }

            if (account == null)
            {
                throw new ArgumentNullException("account");
            }
            
            if (terminology == null)
            {
                throw new ArgumentNullException("terminology");
            }

            // The empty work area and the default product are sent as null. The deadline is sent
            // as a UTC DateTime.
            var creatingInfo = new Contracts.CreatingProject
            {
                SourceDocuments = sourceDocuments.Select(document => document.Id).ToArray(),
                TargetLanguages = targetLanguages.Select(language => language.Name).ToArray(),
                CorrelationId = correlationId,
                Title = title,
                Briefing = briefing,
                PurchaseOrderNumber = purchaseOrderNumber,
                Deadline = deadline.UtcDateTime,
                WorkArea = workArea == WorkArea.Empty ? (int?) null : workArea.Id,
                Product = product == Product.Default ? (int?)null : product.Id,
                InvoicingAccount = account.Id,
                Terminology = terminology.Id,
                IsDemo = demo
            };
            
            // A waiter is registered only after the POST succeeds, so a rejected request leaves
            // nothing for polling to track.
            await RequestCreationAsync(creatingInfo, cancellationToken).ConfigureAwait(false);
            await WaitForCreationInternalAsync(correlationId, cancellationToken).ConfigureAwait(false);
            // Read again after the wait. A project still Active is treated as a server error.
            var projectInfo = await GetInfoAsync(correlationId, cancellationToken).ConfigureAwait(false);
            if (projectInfo.Status == Contracts.ProjectStatus.Active)
            {
                throw new TranslationException();
            }

            return await CreateOrGetInstanceAsync(projectInfo).ConfigureAwait(false);
        }

        /// <summary>
        /// Builds a Project from the server contract. Work area, product, account and terminology
        /// IDs are matched against locally known lists, and an unmatched ID becomes the Unknown
        /// value instead of an error.
        /// </summary>
        private static async Task<Project> CreateOrGetInstanceAsync(Contracts.Project project)
        {
            // All four lookups are awaited before mapping, so a failure in any one of them fails
            // the whole build.
            IReadOnlyList<WorkArea> supportedWorkAreas = await WorkArea.SupportedWorkAreas.Value.ConfigureAwait(false);
            IReadOnlyList<InvoicingAccount> availableAccounts = await InvoicingAccount.AvailableAccounts.Value.ConfigureAwait(false);
            IReadOnlyList<Product> products = await Product.SupportedProducts.Value.ConfigureAwait(false);
            IReadOnlyList<Terminology> terminologies = await Terminology.AvailableTerminologies.Value.ConfigureAwait(false);

            CreatedProject info = project.Info;
            ProjectStatus status = MapStatus(project.Status);
            var cachedAssignments = new List<Assignment>(info.Assignments.Length);
            foreach (Contracts.Assignment assignment in info.Assignments)
            {
                IEnumerable<AssignmentDocument> cachedDocuments = assignment.Documents
                    .Select(document => ValidatedDocument.CreateOrGetInstance(document.SourceDocument))
                    .Select(sourceDocument => new AssignmentDocument(sourceDocument));
                CultureInfo sourceLanguage;
                CultureInfo targetLanguage;
                try {
                    // Culture names come from the server. An unknown name is reported as a
                    // communication error, not as CultureNotFoundException.
                    sourceLanguage = new CultureInfo(assignment.SourceLanguage);
                    targetLanguage = new CultureInfo(assignment.TargetLanguage);
                } catch (CultureNotFoundException e) {
                    throw new TranslationException("Error occurred during communication with the translation agency.", e);
                }
                
                AssignmentStatus assignmentStatus = MapAssignmentStatus(assignment.Status);
                // No work area on the server gives WorkArea.Empty. An ID missing from
                // SupportedWorkAreas gives WorkArea.Unknown.
                WorkArea workArea = assignment.WorkArea.HasValue ? supportedWorkAreas.FirstOrDefault(wa => wa.Id == assignment.WorkArea.Value) ?? WorkArea.Unknown : WorkArea.Empty;
                Product product = products.FirstOrDefault(p => p.Id == assignment.Product) ?? Product.Unknown;
                InvoicingAccount account = availableAccounts.FirstOrDefault(a => a.Id == assignment.InvoicingAccount) ?? InvoicingAccount.Unknown;
                Terminology terminology = terminologies.FirstOrDefault(t => t.Id == assignment.Terminology) ?? Terminology.Unknown;
                // This constructor takes the offset from the DateTime Kind: Utc gives offset zero,
                // and Local or Unspecified gives the local offset.
                var deadline = new DateTimeOffset(assignment.Deadline);
                var cachedAssignment = new Assignment(assignment.Id, cachedDocuments, sourceLanguage, targetLanguage, assignmentStatus, assignment.Briefing, assignment.PurchaseOrderNumber, workArea,
                    product, account, terminology, deadline);
                // Delivered here because polling refreshes only assignments still InProgress. An
                // assignment already Finished would otherwise never get its documents.
                if (assignmentStatus == AssignmentStatus.Finished)
                {
                    DeliverDocuments(cachedAssignment.Documents, assignment.Documents);
                }

                cachedAssignments.Add(cachedAssignment);
            }

            Uri url;
            try
            {
                // A malformed URL from the server is reported as a communication error.
                url = new Uri(info.Url);
            }
            catch (UriFormatException e)
            {
                throw new TranslationException("Error occurred during communication with the translation agency.", e);
            }

            // Parents are linked after construction because the project needs the complete
            // assignment list first.
            var instance = new Project(info.CorrelationId, info.Id, url, info.Title, status, cachedAssignments);
            foreach (Assignment cachedAssignment in cachedAssignments)
            {
                cachedAssignment.LinkParent(instance);
            }

            // Added before polling starts so that StartPollingIfNeededAsync sees a non-empty set.
            TrackingProjects.TryAdd(instance, null);
            await StartPollingIfNeededAsync().ConfigureAwait(false);
            return ReferencedProjects.GetOrSet(instance.correlationId, instance);
        }

        /// <summary>
        /// Every fresh document must carry a delivered document ID, and a missing one raises
        /// TranslationException. Single throws if the cached list lacks the source ID or holds it
        /// twice.
        /// </summary>
        private static void DeliverDocuments(IReadOnlyList<AssignmentDocument> cachedDocuments, IEnumerable<Contracts.AssignmentDocument> freshDocuments)
        {
            foreach (Contracts.AssignmentDocument document in freshDocuments)
            {
                if (!document.DeliveredDocument.HasValue)
                {
                    throw new TranslationException();
                }

                var cachedDocument = cachedDocuments.Single(d => d.SourceDocument.Id == document.SourceDocument);
                ValidatedDocument deliveredDocument = ValidatedDocument.CreateOrGetInstance(document.DeliveredDocument.Value);
                cachedDocument.Deliver(deliveredDocument);
            }
        }

        /// <summary>
        /// The polling loop started by StartPollingIfNeededAsync. It ends only when its token is
        /// cancelled, which surfaces from Task.Delay as TaskCanceledException.
        /// </summary>
        private static async Task KeepPendingProjectsUpToDateAsync(CancellationToken cancellationToken)
        {
            TimeSpan delay = Settings.DefaultPollingDelay;
            do
            {
                Exception exception = null;
                // ServiceNotAvailableException is ignored: the round is retried after the current
                // delay and no waiter is failed.
                try
                {
                    // The server's validity time sets the next delay, shortened while creation
                    // boosts remain.
                    delay = await UpdatePendingProjectsStatus(cancellationToken).ConfigureAwait(false);
                }
                catch (ServiceNotAvailableException)
                {
                }
                catch (TooManyRequestsException e)
                {
                    // When rate limited, the loop waits out the period the server reported and
                    // fails the creation waiters.
                    delay = e.RemainingPeriod;
                    exception = e;
                }
                catch (TranslationException e)
                {
                    exception = e;
                }
                catch (UnauthorizedAccessException e)
                {
                    exception = e;
                }
                catch (ArgumentOutOfRangeException e)
                {
                    exception = e;
                }
                catch (InvalidOperationException e)
                {
                    exception = e;
                }

                // A failed round fails every creation waiter with the same exception. Tracked
                // projects stay tracked.
                if (exception != null)
                {
                    foreach (KeyValuePair<CreatingProject, TaskCompletionSource<object>> creatingProject in CreatingProjects)
                    {
                        TaskCompletionSource<object> projectWaiting;
                        if (CreatingProjects.TryRemove(creatingProject.Key, out projectWaiting))
                        {
                            projectWaiting.TrySetException(exception);
                        }
                    }

                    // Not awaited. It takes PollingLock and stops the loop only if both
                    // collections are empty.
                    StopPollingIfNeededAsync();
                }

                // A cancelled token throws here and ends the loop.
                await Task.Delay(delay, cancellationToken).ConfigureAwait(false);
            }
            while (true);
        }

        /// <summary>
        /// One polling round. It completes creation waiters whose project is no longer pending or
        /// Active, and it refreshes tracked projects that need it.
        /// </summary>
        private static async Task<TimeSpan> UpdatePendingProjectsStatus(CancellationToken cancellationToken)
        {
            LimitedValidity<IReadOnlyList<PendingProject>> pendingProjectsLimited = await CheckPendingProjectsStatus(cancellationToken).ConfigureAwait(false);
            IReadOnlyList<PendingProject> pendingProjects = pendingProjectsLimited.Data;
            foreach (KeyValuePair<CreatingProject, TaskCompletionSource<object>> creatingProject in CreatingProjects)
            {
                PendingProject pendingInfo = pendingProjects.FirstOrDefault(p => p.CorrelationId == creatingProject.Key.CorrelationId);
                // A project missing from the pending list is treated as created.
                if (pendingInfo == null || pendingInfo.Status != Contracts.ProjectStatus.Active)
                {
                    TaskCompletionSource<object> waiting;
                    // TryRemove ensures that only the path that removes the entry completes it
                    // here.
                    if (CreatingProjects.TryRemove(creatingProject.Key, out waiting))
                        waiting.TrySetResult(null);
                    StopPollingIfNeededAsync();
                }
            }

            foreach (Project trackingProject in TrackingProjects.Keys)
            {
                PendingProject pendingInfo = pendingProjects.FirstOrDefault(p => p.CorrelationId == trackingProject.correlationId);
                // No longer pending: the project is untracked first, then refreshed one last time,
                // which delivers finished documents and completes finish. Because removal comes
                // first, a failing refresh does not leave the project tracked.
                if (pendingInfo == null)
                {
                    object unused;
                    TrackingProjects.TryRemove(trackingProject, out unused);
                    StopPollingIfNeededAsync();
                    await trackingProject.UpdateInfoAsync(CancellationToken.None).ConfigureAwait(false);
                }
                else if (trackingProject.assignments.Any(a => a.Status == AssignmentStatus.InProgress && pendingInfo.ReadyAssignments.Contains(a.Id)))
                {
                    // At least one assignment needs a refresh to determine document status.
                    await trackingProject.UpdateInfoAsync(CancellationToken.None).ConfigureAwait(false);
                }
            }

            return ChooseNextPollingDelay(pendingProjectsLimited.ValidityTime);
        }

        /// <summary>
        /// Returns the pending list together with how long it may be reused, taken from the
        /// response headers.
        /// </summary>
        private static async Task<LimitedValidity<IReadOnlyList<PendingProject>>> CheckPendingProjectsStatus(CancellationToken cancellationToken)
        {
            const string path = "projects/pending";
            try
            {
                HttpResponseMessage response = await Infrastructure.HttpClient.GetAsync(path, cancellationToken).ConfigureAwait(false);
                ExceptionHelpers.HandleCommonErrors(response);
                var responseSerializer = new DataContractJsonSerializer(typeof(PendingProject[]));
                Stream responseContent = await response.Content.ReadAsStreamAsync().ConfigureAwait(false);
                var pendingProjects = (PendingProject[])responseSerializer.ReadObject(responseContent);
                TimeSpan validityTime = response.Headers.DetectValidityTime();
                return new LimitedValidity<IReadOnlyList<PendingProject>>(pendingProjects, validityTime);
            }
            catch (Exception e)
            {
                // The mapper always throws itself; this throw is never reached.
                throw ExceptionHelpers.MapHttpClientException(e, cancellationToken.IsCancellationRequested);
            }
        }

        private static async Task RequestCreationAsync(Contracts.CreatingProject info, CancellationToken cancellationToken)
        {
            try
            {
                HttpContent content = HttpContentHelpers.Create(info);
                HttpResponseMessage response = await Infrastructure.HttpClient.PostAsync("projects", content, cancellationToken).ConfigureAwait(false);
                // Creation-specific status codes are checked before HandleCommonErrors, which
                // would map them generically.
                if (response.StatusCode == System.Net.HttpStatusCode.Conflict)
                {
                    throw new CorrelationIdAlreadyUsedException(String.Format(
                        "Correlation ID \"{0}\" has been already chosen for another project. " +
                        "Correlation ID must be unique for each project.", info.CorrelationId
                        )
                    );
                }

                if (response.StatusCode == System.Net.HttpStatusCode.BadRequest)
                {
                    throw new ArgumentException();
                }

                // For a paid request, 403 means a demo account. A demo request with 403 falls
                // through to HandleCommonErrors.
                if (response.StatusCode == System.Net.HttpStatusCode.Forbidden && !info.IsDemo)
                {
                    throw new UnauthorizedAccessException("Demo accounts cannot run paid translations. Use CreateDemo overload.");
                }

                ExceptionHelpers.HandleCommonErrors(response);
            }
            catch (Exception e)
            {
                // The exceptions thrown above are not HTTP types, so they pass through the mapper
                // unchanged.
                throw ExceptionHelpers.MapHttpClientException(e, cancellationToken.IsCancellationRequested);
            }
        }

        private static async Task<Contracts.Project> GetInfoAsync(string correlationId, CancellationToken cancellationToken)
        {
            try
            {
                string path = String.Format("projects/{0}", correlationId);
                HttpResponseMessage response = await Infrastructure.HttpClient.GetAsync(path, cancellationToken).ConfigureAwait(false);
                // 404 becomes ProjectNotFoundException before HandleCommonErrors, which would
                // report it as a plain TranslationException.
                if (response.StatusCode == System.Net.HttpStatusCode.NotFound)
                {
                    throw new ProjectNotFoundException(
                        String.Format(
                            "Project with correlation ID {0} is not found on the server. " +
                            "Maybe it was deleted intentionally or by a policy",
                            correlationId)
                    );
                }

                ExceptionHelpers.HandleCommonErrors(response);
                Stream responseContent = await response.Content.ReadAsStreamAsync().ConfigureAwait(false);
                // Dates are read in the round-trip "o" format, the same format the request side
                // writes.
                var responseSerializerSettings = new DataContractJsonSerializerSettings { DateTimeFormat = new DateTimeFormat("o") };
                var responseSerializer = new DataContractJsonSerializer(typeof(Contracts.Project), responseSerializerSettings);
                return (Contracts.Project)responseSerializer.ReadObject(responseContent);
            }
            catch (Exception e)
            {
                throw ExceptionHelpers.MapHttpClientException(e, cancellationToken.IsCancellationRequested);
            }
        }

        /// <summary>
        /// Registers a waiter that the polling loop completes when the project leaves Active or
        /// drops out of the pending list, or fails when a polling round fails.
        /// </summary>
        private static async Task WaitForCreationInternalAsync(string correlationid, CancellationToken cancellationToken)
        {
            var project = new CreatingProject { CorrelationId = correlationid };
            var creationWaiting = new TaskCompletionSource<object>();
            CreatingProjects.TryAdd(project, creationWaiting);
            // The boost is set before polling starts so the first rounds already use the shorter
            // delay.
            BoostCreationPolling();
            await StartPollingIfNeededAsync().ConfigureAwait(false);
            // Cancellation cancels the waiter and removes it, so the loop can stop once nothing is
            // left. If the token is already cancelled, Register runs this at once and the await
            // below throws.
            cancellationToken.Register(
                () =>
                {
                    creationWaiting.TrySetCanceled();
                    TaskCompletionSource<object> unused;
                    CreatingProjects.TryRemove(project, out unused);
                    StopPollingIfNeededAsync();
                }
            );
            await creationWaiting.Task.ConfigureAwait(false);
        }

        /// <summary>
        /// Starts the single loop under PollingLock. It does nothing if a loop is already running
        /// or if there is nothing to watch.
        /// </summary>
        private static async Task StartPollingIfNeededAsync()
        {
            await PollingLock.WaitAsync().ConfigureAwait(false);
            try
            {
                if (polling != null)
                {
                    return;
                }
                
                if (CreatingProjects.IsEmpty && TrackingProjects.IsEmpty)
                {
                    return;
                }
                
                pollingCancellation = new CancellationTokenSource();
                // The task is stored, not awaited. It runs until StopPollingIfNeededAsync cancels
                // it.
                polling = KeepPendingProjectsUpToDateAsync(pollingCancellation.Token);
            }
            finally
            {
                PollingLock.Release();
            }
        }
        
        private static async void StopPollingIfNeededAsync()
        {
            await PollingLock.WaitAsync().ConfigureAwait(false);
            try
            {
                if (polling == null)
                {
                    return;
                }
                
                if (!CreatingProjects.IsEmpty || !TrackingProjects.IsEmpty)
                {
                    return;
                }
                
                // The loop ends through its cancelled Task.Delay. The resulting
                // TaskCanceledException is expected and swallowed.
                pollingCancellation.Cancel();
                try
                {
                    await polling.ConfigureAwait(false);
                }
                catch (TaskCanceledException)
                {
                }
                
                // Cleared only after the loop has ended, so a new start cannot overlap the old
                // loop.
                polling = null;
            }
            finally
            {
                PollingLock.Release();
            }
        }

        /// <summary>
        /// The server's InProgress maps to the local Active. An unknown value throws, and the
        /// polling loop treats that as a failed round.
        /// </summary>
        private static ProjectStatus MapStatus(Contracts.ProjectStatus status)
        {
            switch (status)
            {
                case Contracts.ProjectStatus.Active:
                case Contracts.ProjectStatus.InProgress:
                    return ProjectStatus.Active;
                case Contracts.ProjectStatus.Finished:
                    return ProjectStatus.Finished;
                case Contracts.ProjectStatus.Cancelled:
                    return ProjectStatus.Cancelled;
                default:
                    throw new ArgumentOutOfRangeException("status");
            }
        }

        private static async Task<LimitedValidity<int>> GetMaxDocumentsPerProject()
        {
            int limit = (await Limits.Instance.Value.Value.ConfigureAwait(false)).MaxDocumentsPerProject;
            // The limit stays valid exactly as long as the current Limits value.
            TimeSpan timeToRefresh = Limits.Instance.ExpirationTime - DateTimeOffset.UtcNow;
            return new LimitedValidity<int>(limit, timeToRefresh);
        }

        private static AssignmentStatus MapAssignmentStatus(Contracts.AssignmentStatus status)
        {
            switch (status)
            {
                case Contracts.AssignmentStatus.InProgress:
                    return AssignmentStatus.InProgress;
                case Contracts.AssignmentStatus.Finished:
                    return AssignmentStatus.Finished;
                case Contracts.AssignmentStatus.Cancelled:
                    return AssignmentStatus.Cancelled;
                default:
                    throw new ArgumentOutOfRangeException("status");
            }
        }

        private static readonly object CreationPollingBoostLock = new object();
        private static int creationPollingBoostsLeft;

        /// <summary>
        /// While boosts remain and a creation is pending, each round cuts the delay to a fifth, but
        /// not below MinCreationPollingDelay. A delay already below that minimum is kept. With a 1
        /// s minimum: 30 s becomes 6 s, 3 s becomes 1 s, and 0.5 s stays 0.5 s.
        /// </summary>
        private static TimeSpan ChooseNextPollingDelay(TimeSpan delay)
        {
            lock (CreationPollingBoostLock)
            {
                if (creationPollingBoostsLeft == 0)
                {
                    return delay;
                }

                if (CreatingProjects.IsEmpty)
                {
                    // No creation is pending, so the remaining boosts are dropped.
                    creationPollingBoostsLeft = 0;
                    return delay;
                }

                creationPollingBoostsLeft--;
                if (delay < Settings.MinCreationPollingDelay)
                {
                    return delay;
                }

                return delay.Divide(5).Max(Settings.MinCreationPollingDelay);
            }
        }

        private static void BoostCreationPolling()
        {
            lock (CreationPollingBoostLock)
            {
                // Five shortened rounds follow each new creation wait. A new wait resets the count
                // instead of adding to it.
                creationPollingBoostsLeft = 5;
            }
        }

        /// <summary>
        /// Compared by reference. The correlation ID is used only to match against the pending
        /// list.
        /// </summary>
        private class CreatingProject
        {
            public string CorrelationId { get; set; }
        }

        /// <summary>
        /// Refreshes assignment and project status from the server. Documents are delivered before
        /// an assignment is marked Finished, and Single throws if the server no longer lists a
        /// known assignment.
        /// </summary>
        private async Task UpdateInfoAsync(CancellationToken cancellationToken)
        {
            Contracts.Project project = await GetInfoAsync(correlationId, cancellationToken).ConfigureAwait(false);
            foreach (Assignment assignment in assignments)
            {
                Contracts.Assignment remoteAssignment = project.Info.Assignments.Single(a => a.Id == assignment.Id);
                AssignmentStatus status = MapAssignmentStatus(remoteAssignment.Status);
                if (assignment.Status != status)
                {
                    if (status == AssignmentStatus.Finished)
                    {
                        DeliverDocuments(assignment.Documents, remoteAssignment.Documents);
                    }
                    
                    assignment.UpdateStatus(status);
                }
            }

            ProjectStatus projectStatus = MapStatus(project.Status);
            // UpdateStatus runs only on a change, so finish is completed at most once per
            // transition.
            if (status != projectStatus)
            {
                UpdateStatus(projectStatus);
            }
        }

        private async Task RedeliverDocumentsAsync(CancellationToken cancellationToken)
        {
            Contracts.Project project = await GetInfoAsync(correlationId, cancellationToken).ConfigureAwait(false);
            // Locked so that concurrent FindAsync calls do not deliver the same documents at the
            // same time.
            lock (updateLock)
            {
                foreach (Assignment assignment in assignments)
                {
                    if (assignment.Status == AssignmentStatus.Finished)
                    {
                        Contracts.Assignment remoteAssignment = project.Info.Assignments.Single(a => a.Id == assignment.Id);
                        DeliverDocuments(assignment.Documents, remoteAssignment.Documents);
                    }
                }
            }
        }

        /// <summary>
        /// Finished completes finish and Cancelled faults it with TranslationCanceledException.
        /// Active leaves it pending.
        /// </summary>
        private void UpdateStatus(ProjectStatus newStatus)
        {
            status = newStatus;
            switch (newStatus)
            {
                case ProjectStatus.Finished:
                    finish.SetResult(null);
                    break;
                case ProjectStatus.Cancelled:
                    finish.SetException(
                        new TranslationCanceledException(
                            "Translation was canceled for all languages by the translation agency."
                        )
                    );
                    break;
            }
        }
    }
}
