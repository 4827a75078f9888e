/*
 * Wraps a translation service client for the connector: construction writes the connection and
 * vendor values into Settings, and the instance then offers upload, validation, project creation,
 * waiting and delivery retrieval, plus lookup lists. Data moves in a chain: frames are uploaded to
 * get a document id, that id is validated to get a validated id, and validated ids plus metadata
 * create a project keyed by a Guid. That same Guid, as a string, is later used to find the
 * project, wait on it or its assignments and read delivered frames. Three static semaphores cap
 * how many uploads, validations and project creations run at once. Most client failures are
 * rethrown through a shared exception mapper, while the lookup lists log the error and return an
 * empty list.
 */
namespace AldaLio.Connectors.Core
{
    using System;
    using System.Collections.Generic;
    using System.Globalization;
    using System.Linq;
    using System.Threading;
    using System.Threading.Tasks;
    using Api;
    using Exceptions;
    using Project;
    using Translation.Client;
    using TranslationSettings;

    public class ApiManager : IApiManager
    {
        /// <summary>
        /// These limits are static, so they are shared by every ApiManager in the process: at most
        /// 10 uploads, 50 validations and 10 project creations run at the same time, and further
        /// callers wait asynchronously.
        /// </summary>
        private static readonly SemaphoreSlim UploadDocumentsLock = new SemaphoreSlim(10, 10);
        private static readonly SemaphoreSlim ValidateDocumentsLock = new SemaphoreSlim(50, 50);
        private static readonly SemaphoreSlim CreateProjectLock = new SemaphoreSlim(10, 10);

        /// <summary>
        /// Shared by all instances; each public operation except the lookup lists and the
        /// constructor turns caught exceptions into connector exceptions through this mapper.
        /// </summary>
        private static ApiExceptionMapper exceptionMapper = new ApiExceptionMapper();
        /// <summary>
        /// Private so instances come only from CreateApiManager, which has already checked that key
        /// and url are not blank.
        /// </summary>
        private ApiManager(string key, string connectorVersion, string hostName, string hostVersion, string url)
        {
            // If an assignment throws, for example new Uri on a malformed url, the error is logged
            // and the instance is still returned with only the settings assigned before the
            // failure.
            try
            {
                Settings.PrivateKey = key;
                Settings.VendorApplicationName = "AldaLio-Connector";
                Settings.VendorApplicationVersion = connectorVersion;
                Settings.VendorHostName = hostName;
                Settings.VendorHostVersion = hostVersion;
                Settings.ServicesUrl = new Uri(url);
            }
            catch (Exception ex)
            {
                ConnectorContext.Log.Error("Failed to create an ApiManager instance.", ex);
            }
        }

        /// <summary>
        /// Forwards the client's limit unchanged; callers await it to learn how many documents one
        /// project may hold.
        /// </summary>
        public Task<int> MaxDocumentsPerProject => Translation.Client.Project.MaxDocumentsPerProject.Value;

        /// <summary>
        /// Reads the stored connection settings and builds a manager from them plus the host
        /// environment details.
        /// </summary>
        public static IApiManager CreateApiManager(ITranslationSettingsManager translationSettingsManager, IConnectorEnvironment connectorEnvironment)
        {
            ConnectionSettings connectionSettings = translationSettingsManager.GetConnectionSettings();
            // The null-conditional checks also cover a null settings object, so a missing, empty
            // or whitespace key or url makes this return null instead of throwing, and callers
            // must check for null.
            if (string.IsNullOrWhiteSpace(connectionSettings?.Key) || string.IsNullOrWhiteSpace(connectionSettings?.Url))
            {
                return null;
            }

            return new ApiManager(connectionSettings.Key, connectorEnvironment.InformationalConnectorVersion, connectorEnvironment.HostName, connectorEnvironment.HostVersion, connectionSettings.Url);
        }

        /// <summary>
        /// Uploads one document's frames in the given language and returns the service's document
        /// id, which is the input to ValidateDocumentAsync.
        /// </summary>
        public async Task<int> UploadDocumentAsync(List<Frame> documentFrames, CultureInfo documentLanguage, CancellationToken cancellationToken)
        {
            if (documentFrames == null)
            {
                throw new ArgumentNullException(nameof(documentFrames));
            }

            if (documentLanguage == null)
            {
                throw new ArgumentNullException(nameof(documentLanguage));
            }

            // The wait sits before the try, so a cancelled wait throws without reaching finally
            // and does not release a slot it never took.
            await UploadDocumentsLock.WaitAsync(cancellationToken);
            try
            {
                Document document = await Document.UploadAsync(documentFrames, documentLanguage, cancellationToken);
                return document.Id;
            }
            catch (Exception ex)
            {
                // Covers argument-free client failures and cancellation during upload alike; the
                // original exception is handed to the mapper.
                throw exceptionMapper.MapToConnectorException(ex);
            }
            finally
            {
                UploadDocumentsLock.Release();
            }
        }

        /// <summary>
        /// Finds the uploaded document and validates it, returning the validated id, the status
        /// and, only for invalid documents, the errors.
        /// </summary>
        public async Task<ValidationResult> ValidateDocumentAsync(int uploadedDocumentId, CancellationToken cancellationToken)
        {
            await ValidateDocumentsLock.WaitAsync(cancellationToken);
            try
            {
                var document = await Document.FindAsync(uploadedDocumentId, cancellationToken);
                ValidatedDocument validatedDocument = null;
                bool waitForValidation = false;
                try
                {
                    // An InvalidOperationException from ValidateAsync is not treated as a failure;
                    // it switches to waiting for the validation result by id instead.
                    validatedDocument = await document.ValidateAsync(cancellationToken);
                }
                catch (InvalidOperationException)
                {
                    waitForValidation = true;
                }

                if (waitForValidation)
                {
                    validatedDocument = await Document.WaitForValidationAsync(uploadedDocumentId, cancellationToken);
                }

                int validatedDocumentId = validatedDocument.Id;
                DocumentValidationStatus validationStatus = validatedDocument.Status;
                // Valid or pending documents get an empty error list rather than null, so callers
                // can enumerate the errors without a null check.
                var validationErrors = validatedDocument.Status == DocumentValidationStatus.Invalid ? validatedDocument.Errors : new List<DocumentValidationError>();
                return new ValidationResult(validatedDocumentId, validationStatus, validationErrors);
            }
            catch (Exception ex)
            {
                throw exceptionMapper.MapToConnectorException(ex);
            }
            finally
            {
                ValidateDocumentsLock.Release();
            }
        }

        /// <summary>
        /// Creates a translation project keyed by projectId, or returns the existing one with that
        /// key, and maps it to the connector's project shape.
        /// </summary>
        public async Task<Api.Project> CreateProjectAsync(ProjectMetadata metadata, Guid projectId, IEnumerable<int> validatedDocumentsIds, bool demoMode, IReadOnlyCollection<CultureInfo> targetCultures)
        {
            // No cancellation token is passed, so a caller waiting here cannot cancel until a slot
            // frees up.
            await CreateProjectLock.WaitAsync();
            Translation.Client.Project newProject;
            try
            {
                try
                {
                    // Trying to find the project first means a repeated call with the same Guid
                    // reuses the project instead of creating a second one; only
                    // ProjectNotFoundException leads to creation.
                    newProject = await Translation.Client.Project.WaitForCreationAsync(projectId.ToString());
                }
                catch (ProjectNotFoundException)
                {
                    List<ValidatedDocument> documents = new List<ValidatedDocument>();
                    // Each validated id is looked up separately; an id the service cannot find is
                    // logged and skipped, so the project may be created with fewer documents than
                    // requested, possibly none.
                    foreach (int documentId in validatedDocumentsIds)
                    {
                        try
                        {
                            ValidatedDocument document = await ValidatedDocument.FindAsync(documentId);
                            documents.Add(document);
                        }
                        catch (DocumentNotFoundException e)
                        {
                            ConnectorContext.Log.Error($"Document with ID {documentId} was not found during project creation. Project ID: {projectId}.", e);
                        }
                    }

                    // Demo projects use only the documents, cultures, key and deadline; the
                    // remaining metadata fields are ignored on this path.
                    if (demoMode)
                    {
                        newProject = await Translation.Client.Project.CreateDemoAsync(documents, targetCultures, projectId.ToString(), metadata.Deadline);
                    }
                    else
                    {
                        // Each lookup list is fetched synchronously and matched by id; an id with
                        // no match yields null, which is then passed on to CreateAsync as is.
                        var invoicingAccount = InvoicingAccount.AvailableAccounts.Value.GetAwaiter().GetResult().FirstOrDefault(x => x.Id == metadata.AccountId);
                        var terminology = Terminology.AvailableTerminologies.Value.GetAwaiter().GetResult().FirstOrDefault(x => x.Id == metadata.TerminologyId);
                        var product = Product.SupportedProducts.Value.GetAwaiter().GetResult().FirstOrDefault(x => x.Id == metadata.ProductId);
                        var workarea = WorkArea.SupportedWorkAreas.Value.GetAwaiter().GetResult().FirstOrDefault(x => x.Id == metadata.WorkAreaId);
                        newProject = await Translation.Client.Project.CreateAsync(new System.Collections.ObjectModel.ReadOnlyCollection<ValidatedDocument>(documents), targetCultures, projectId.ToString(), metadata.Title, metadata.Briefing,
                                                            metadata.PurchaseOrderNumber, metadata.Deadline, invoicingAccount, terminology, product, workarea);
                    }
                }
            }
            catch (Exception ex)
            {
                ConnectorContext.Log.Error($"Error occurred during project creation. Project ID: {projectId}.", ex);
                // Creation errors are both logged with the project id and rethrown as connector
                // exceptions, unlike the other operations, which only rethrow.
                throw exceptionMapper.MapToConnectorException(ex);
            }
            finally
            {
                // The slot is released before the result is mapped, so the mapping below does not
                // hold up other project creations.
                CreateProjectLock.Release();
            }

            // Assignments and ValidDocumentIds are deferred LINQ queries over the client objects,
            // evaluated each time a caller enumerates them. For example, an assignment with two
            // documents reports the two source document ids.
            return new Api.Project
            {
                Id = newProject.Id,
                Assignments = newProject.Assignments.Select(assignment => new Api.Assignment
                {
                    Id = assignment.Id,
                    TargetLanguage = assignment.TargetLanguage,
                    SourceLanguage = assignment.SourceLanguage,
                    ValidDocumentIds = assignment.Documents.Select(document => document.SourceDocument.Id)
                }),
                Url = newProject.Url
            };
        }

        /// <summary>
        /// Finds the project by its Guid key, waits until the client reports it finished, then maps
        /// it the same way CreateProjectAsync does.
        /// </summary>
        public async Task<Api.Project> WaitForProjectFinish(Guid projectId)
        {
            try
            {
                Translation.Client.Project cynevexProject = await Translation.Client.Project.FindAsync(projectId.ToString());
                await cynevexProject.WaitForFinishAsync();
                return new Api.Project
                {
                    Id = cynevexProject.Id,
                    Assignments = cynevexProject.Assignments.Select(assignment => new Api.Assignment
                    {
                        Id = assignment.Id,
                        TargetLanguage = assignment.TargetLanguage,
                        SourceLanguage = assignment.SourceLanguage,
                        ValidDocumentIds = assignment.Documents.Select(document => document.SourceDocument.Id)
                    }),
                    Url = cynevexProject.Url
                };
            }
            catch (Exception ex)
            {
                throw exceptionMapper.MapToConnectorException(ex);
            }
        }

        /// <summary>
        /// Waits for one assignment of the project and then downloads the delivered frames of each
        /// of its documents.
        /// </summary>
        public async Task<Api.Assignment> WaitForAssignmentFinish(Guid projectId, int assignmentId)
        {
            // The project and assignment lookup happen before the try, so their exceptions,
            // including AssignmentNotFoundException, reach the caller without passing through the
            // mapper.
            Translation.Client.Project project = await Translation.Client.Project.FindAsync(projectId.ToString());
            Translation.Client.Assignment cynevexAssignment = project.Assignments.FirstOrDefault(a => a.Id == assignmentId);
            if (cynevexAssignment == null)
            {
                throw new AssignmentNotFoundException(assignmentId, project.Id);
            }

            List<Api.DeliveredDocument> cmsDeliveredDocuments = new List<Api.DeliveredDocument>();
            try
            {
                await cynevexAssignment.WaitForFinishAsync();
                // Documents are downloaded one after another, after the whole assignment has
                // finished; a failure on any document discards those already collected and throws.
                foreach (AssignmentDocument cynevexAssignmentDoc in cynevexAssignment.Documents)
                {
                    IReadOnlyList<Frame> cynevexFrames = await cynevexAssignmentDoc.DeliveredDocument.GetFramesAsync();
                    // The delivered document is identified by its source document id, matching the
                    // ids reported in ValidDocumentIds.
                    cmsDeliveredDocuments.Add(new Api.DeliveredDocument
                    {
                        Id = cynevexAssignmentDoc.SourceDocument.Id,
                        Frames = cynevexFrames.Select(frame => new Api.DeliveredDocument.DeliveredContent
                        {
                            Metadata = frame.Metadata,
                            Content = frame.Text
                        })
                    });
                }
            }
            catch (Exception ex)
            {
                throw exceptionMapper.MapToConnectorException(ex);
            }

            return new Api.Assignment
            {
                Id = assignmentId,
                Documents = cmsDeliveredDocuments
            };
        }

        /// <summary>
        /// Returns the delivered frames of one source document from a completed assignment, as
        /// metadata and text pairs.
        /// </summary>
        public async Task<List<Api.DeliveredDocument.DeliveredContent>> GetTranslatedDocument(Guid projectId, int cynevexAssignmentId, int documentId)
        {
            try
            {
                Translation.Client.Project project = await Translation.Client.Project.FindAsync(projectId.ToString());
                Translation.Client.Assignment cynevexAssignment = project.Assignments.FirstOrDefault(a => a.Id == cynevexAssignmentId);
                if (cynevexAssignment == null)
                {
                    throw new AssignmentNotFoundException(cynevexAssignmentId, project.Id);
                }

                // An assignment that is not yet Completed is rejected with
                // InvalidOperationException, which the catch below passes through the mapper like
                // any other error.
                if (cynevexAssignment.Status != AssignmentStatus.Completed)
                {
                    throw new InvalidOperationException($"Can not access to delivered document of unfinished assignment. Assignment id {cynevexAssignmentId}. Project id {projectId}");
                }

                // documentId is matched against the source document id, not the delivered
                // document's own id.
                AssignmentDocument assignmentDocument = cynevexAssignment.Documents.FirstOrDefault(x => x.SourceDocument.Id == documentId);
                if (assignmentDocument == null)
                {
                    throw new DeliveredDocumentWasNotFoundException(cynevexAssignmentId, projectId, documentId);
                }

                IReadOnlyList<Frame> cynevexFrames = await assignmentDocument.DeliveredDocument.GetFramesAsync();
                // ToList materializes the frames here, unlike the deferred queries used for
                // project mapping.
                return cynevexFrames.Select(frame => new Api.DeliveredDocument.DeliveredContent
                {
                    Metadata = frame.Metadata,
                    Content = frame.Text
                }).ToList();
            }
            catch (Exception ex)
            {
                throw exceptionMapper.MapToConnectorException(ex);
            }
        }

        /// <summary>
        /// The correlation Guid is used as the same string key that CreateProjectAsync gives the
        /// project.
        /// </summary>
        public async Task<Api.Project> FindProject(Guid correlationId)
        {
            try
            {
                Translation.Client.Project remoteProject = await Translation.Client.Project.FindAsync(correlationId.ToString());
                return new Api.Project
                {
                    Id = remoteProject.Id,
                    Assignments = remoteProject.Assignments.Select(assignment => new Api.Assignment
                    {
                        Id = assignment.Id,
                        TargetLanguage = assignment.TargetLanguage,
                        SourceLanguage = assignment.SourceLanguage,
                        ValidDocumentIds = assignment.Documents.Select(document => document.SourceDocument.Id)
                    }),
                    Url = remoteProject.Url
                };
            }
            catch (Exception ex)
            {
                throw exceptionMapper.MapToConnectorException(ex);
            }
        }

        /// <summary>
        /// Lookup methods never throw: an exception is logged and an empty list is returned, which
        /// is also the result when the client yields null.
        /// </summary>
        public List<CultureInfo> GetAldaLioCultures()
        {
            try
            {
                IReadOnlyList<CultureInfo> supportedLanguages = Translation.Client.Project.SupportedLanguages;
                if (supportedLanguages != null)
                {
                    return supportedLanguages.ToList();
                }
            }
            catch (Exception ex)
            {
                ConnectorContext.Log.Error("An error occurred while getting cultures.", ex);
            }

            return new List<CultureInfo>();
        }

        public List<Product> GetAldaLioProducts()
        {
            try
            {
                // Result blocks until the client's task completes; a failure surfaces as an
                // AggregateException, which the catch logs.
                IReadOnlyList<Product> supportedProducts = Translation.Client.Product.SupportedProducts.Value.Result;
                if (supportedProducts != null)
                {
                    return supportedProducts.ToList();
                }
            }
            catch (Exception ex)
            {
                ConnectorContext.Log.Error("An error occurred while getting products.", ex);
            }

            return new List<Product>();
        }

        public List<WorkArea> GetAldaLioWorkareas()
        {
            try
            {
                // Same blocking read, null check and empty-list fallback as the products lookup.
                IReadOnlyList<WorkArea> supportedWorkareas = Translation.Client.WorkArea.SupportedWorkAreas.Value.Result;
                if (supportedWorkareas != null)
                {
                    return supportedWorkareas.ToList();
                }
            }
            catch (Exception ex)
            {
                ConnectorContext.Log.Error("An error occurred while getting work areas.", ex);
            }

            return new List<WorkArea>();
        }

        public List<Terminology> GetAldaLioTerminologies()
        {
            try
            {
                // An empty list here is indistinguishable to callers from a failed read; only the
                // log tells them apart.
                IReadOnlyList<Terminology> terminologies = Translation.Client.Terminology.AvailableTerminologies.Value.Result;
                if (terminologies != null)
                {
                    return terminologies.ToList();
                }
            }
            catch (Exception ex)
            {
                ConnectorContext.Log.Error("An error occurred while getting terminologies.", ex);
            }

            return new List<Terminology>();
        }

        public List<InvoicingAccount> GetAldaLioInvoicingAccounts()
        {
            try
            {
                // Blocks on the account list; CreateProjectAsync reads this same list when
                // matching metadata.AccountId.
                IReadOnlyList<InvoicingAccount> terminologies = InvoicingAccount.AvailableAccounts.Value.Result;
                if (terminologies != null)
                {
                    return terminologies.ToList();
                }
            }
            catch (Exception ex)
            {
                ConnectorContext.Log.Error("An error occurred while getting invoicing accounts.", ex);
            }

            return new List<InvoicingAccount>();
        }
    }
}
