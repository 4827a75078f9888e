/*
 * Connects the connector layer to the translation client library. It creates projects from
 * validated documents, reads delivered translations back as frame lists, and loads the cultures,
 * services, work areas, terminologies and invoicing accounts offered to users. Project, assignment
 * and document operations pass client failures through the injected exception mapper, so callers
 * see connector exceptions. The list getters instead log failures and return empty results. A
 * static semaphore caps concurrent project creation across all instances, and each project's Guid
 * doubles as its correlation id, so later lookups by that Guid find the project made for it.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using AldaLio.Connectors.Core.Basket;
using AldaLio.Connectors.Core.Configuration;
using AldaLio.Connectors.Core.Exceptions;
using AldaLio.Connectors.Core.Settings;
using AldaLio.Translation.Client;
using InvoicingAccount = AldaLio.Translation.Client.InvoicingAccount;

namespace AldaLio.Connectors.Core.Api
{
    public class ApiManager : IApiManager
    {
        private readonly ITranslationClientLibrary clientLibrary;
        private readonly IApi2GExceptionMapper exceptionMapper;
        /// <summary>
        /// Static, so its ten slots are shared by all instances: at most ten CreateProjectAsync
        /// calls run their lookup-or-create step at once, and further callers wait asynchronously.
        /// </summary>
        private static readonly SemaphoreSlim CreateProjectLock = new SemaphoreSlim(10, 10);

        /// <summary>
        /// Uses the default exception mapper; the internal overload lets tests or callers supply
        /// their own.
        /// </summary>
        public ApiManager(ITranslationClientLibrary clientLibrary)
            : this(clientLibrary, new Api2GExceptionMapper())
        {
        }

        internal ApiManager(
            ITranslationClientLibrary clientLibrary,
            IApi2GExceptionMapper exceptionMapper)
        {
            this.clientLibrary = clientLibrary ?? throw new ArgumentNullException(nameof(clientLibrary));
            this.exceptionMapper = exceptionMapper ?? throw new ArgumentNullException(nameof(exceptionMapper));
        }

        /// <summary>
        /// Read from the client library on each access; nothing is stored here.
        /// </summary>
        public Task<int> MaxDocumentsPerProject => this.clientLibrary.GetMaxDocumentsPerProject();

        public async Task<Project> CreateProjectAsync(
            ICheckoutMetadata metadata,
            Guid projectId,
            IEnumerable<int> validatedDocumentsIds,
            bool demoMode,
            IReadOnlyCollection<CultureInfo> targetCultures)
        {
            // Acquired before the try so that the finally only releases a slot that was actually
            // taken.
            await CreateProjectLock.WaitAsync();

            Translation.Client.Project newProject;
            try
            {
                try
                {
                    // Waits for a project already created under this Guid as correlation id. Only
                    // when none exists does the handler below send a creation request, so a retry
                    // with the same Guid picks up the earlier project.
                    newProject = await Translation.Client.Project.WaitForCreationAsync(projectId.ToString());
                }
                catch (Translation.Client.ProjectNotFoundException)
                {
                    // Exceptions thrown here are not caught by the sibling catch below.
                    // SendCreationRequest maps its own failures.
                    newProject = await this.SendCreationRequest(metadata, projectId, validatedDocumentsIds, demoMode, targetCultures);
                }
                catch (Exception e)
                {
                    // Any other lookup failure is logged with the project id and rethrown as a
                    // connector exception.
                    ConnectorContext.Log.Error($"Error occurred during project creation. Project ID: {projectId}.", e);
                    throw this.exceptionMapper.MapToConnectorException(e);
                }
            }
            finally
            {
                // Released even when creation fails, so an exception does not keep a slot taken.
                CreateProjectLock.Release();
            }

            // The mapping to the connector model runs after the slot is released. Each
            // assignment's ValidDocumentIds lists the source document ids that made it into that
            // assignment. Documents and Status are left unset.
            return new Project
            {
                Id = newProject.Id,
                Assignments = newProject.Assignments.Select(a => new Assignment
                {
                    Id = a.Id,
                    TargetLanguage = a.TargetLanguage,
                    SourceLanguage = a.SourceLanguage,
                    ValidDocumentIds = a.Documents.Select(document => document.SourceDocument.Id).ToList()
                }).ToArray(),
                Url = newProject.Url
            };
        }

        private async Task<Translation.Client.Project> SendCreationRequest(ICheckoutMetadata metadata, Guid projectId, IEnumerable<int> validatedDocumentsIds, bool demoMode, IReadOnlyCollection<CultureInfo> targetCultures)
        {
            try
            {
                var documents = new List<ValidatedDocument>();
                // Documents that are no longer found are logged and skipped rather than failing
                // creation, so the list may end up shorter than the input, even empty.
                foreach (var documentId in validatedDocumentsIds)
                {
                    try
                    {
                        documents.Add(await ValidatedDocument.FindAsync(documentId));
                    }
                    catch (Translation.Client.DocumentNotFoundException)
                    {
                        ConnectorContext.Log.Warning($"Document with ID {documentId} was not found during project creation. Project ID: {projectId}.");
                    }
                }

                if (demoMode)
                {
                    // Demo projects skip the metadata lookups below; only the documents, target
                    // cultures and correlation id are sent.
                    return await Translation.Client.Project.CreateDemoAsync(documents, targetCultures, projectId.ToString());
                }

                // Each lookup blocks on its list and matches the metadata id. Account and
                // terminology stay null when no id matches, while the service falls back to
                // Product.Default and the work area to WorkArea.Empty.
                var account = InvoicingAccount.AvailableAccounts.Value.GetAwaiter().GetResult().FirstOrDefault(x => metadata.AccountId == x.Id);
                var terminology = Translation.Client.Terminology.AvailableTerminologies.Value.GetAwaiter().GetResult().FirstOrDefault(x => metadata.TerminologyId == x.Id);
                var service = Product.SupportedProducts.Value.GetAwaiter().GetResult().FirstOrDefault(x => metadata.ServiceId == x.Id) ?? Product.Default;
                var workArea = WorkArea.SupportedWorkAreas.Value.GetAwaiter().GetResult().FirstOrDefault(x => metadata.WorkAreaId == x.Id) ?? WorkArea.Empty;

                // A null briefing is sent as an empty string, and the purchase order number is
                // always sent empty.
                return await Translation.Client.Project.CreateAsync(
                    new System.Collections.ObjectModel.ReadOnlyCollection<ValidatedDocument>(documents),
                    targetCultures,
                    correlationId: projectId.ToString(),
                    title: metadata.Title,
                    briefing: metadata.Briefing ?? string.Empty,
                    purchaseOrderNumber: string.Empty,
                    deadline: metadata.Deadline,
                    account: account,
                    terminology: terminology,
                    product: service,
                    workArea: workArea);
            }
            catch (Exception exception)
            {
                // Covers both document lookup and creation failures, so this path also yields
                // mapped exceptions to CreateProjectAsync's callers.
                throw this.exceptionMapper.MapToConnectorException(exception);
            }
        }

        /// <summary>
        /// Checks run in order: project lookup, assignment by id, Finished status, then document by
        /// source document id. The first failing check throws a connector exception, which also
        /// passes through the mapper in the catch below. Each delivered frame is wrapped in a
        /// UniqueFrame in its original order.
        /// </summary>
        public async Task<List<UniqueFrame>> GetTranslatedDocument(Guid projectId, int cynevexAssignmentId, int documentId)
        {
            try
            {
                var cynevexProject = await Translation.Client.Project.FindAsync(projectId.ToString());

                var assignment = cynevexProject.Assignments.FirstOrDefault(a => a.Id == cynevexAssignmentId);
                if (assignment == null)
                    throw new AssignmentNotFoundException(cynevexAssignmentId, cynevexProject.Id);

                if (assignment.Status != AssignmentStatus.Finished)
                    throw new AssignmentNotFinishedException(cynevexAssignmentId, projectId.ToString(), assignment.Status);

                var document = assignment.Documents.FirstOrDefault(x => x.SourceDocument.Id == documentId);
                // The qualified name selects the connector exception, not the client library type
                // of the same name.
                if (document == null)
                    throw new Exceptions.DocumentNotFoundException(cynevexAssignmentId, projectId, documentId);

                IReadOnlyList<Frame> deliveredDocumentFrames = await document.DeliveredDocument.GetFramesAsync();
                return deliveredDocumentFrames.Select(f => new UniqueFrame(f)).ToList();
            }
            catch (Exception exception)
            {
                throw this.exceptionMapper.MapToConnectorException(exception);
            }
        }

        public async Task<Translation.Client.Project> FindProject(Guid correlationId)
        {
            try
            {
                return await Translation.Client.Project.FindAsync(correlationId.ToString());
            }
            catch (Exception exception)
            {
                throw this.exceptionMapper.MapToConnectorException(exception);
            }
        }

        public async Task<IReadOnlyCollection<DeliveredDocument>> WaitForFinish(Translation.Client.Assignment assignment)
        {
            try
            {
                await assignment.WaitForFinishAsync();

                // Frames of all documents are fetched concurrently. Task.WhenAll keeps the results
                // in the order of assignment.Documents, and each entry carries its source document
                // id.
                var documents = await Task.WhenAll(
                    assignment.Documents.Select(
                        async d =>
                        {
                            var deliveredDocumentFrames = await d.DeliveredDocument.GetFramesAsync();
                            return new DeliveredDocument
                            {
                                Id = d.SourceDocument.Id,
                                DeliveredFrames = deliveredDocumentFrames.Select(f => new UniqueFrame(f)).ToList()
                            };
                        }));

                return documents;
            }
            catch (Exception exception)
            {
                throw this.exceptionMapper.MapToConnectorException(exception);
            }
        }

        public bool IsAccessAllowed()
        {
            try
            {
                // Loading the invoicing account list serves as the access probe; if it completes,
                // access is reported as allowed.
                InvoicingAccount.AvailableAccounts.Value.Wait();
                return true;
            }
            catch (AggregateException e)
            {
                // Handle returns normally only when every inner exception is
                // UnauthorizedAccessException, which gives false. Otherwise it throws a new
                // AggregateException with the rest, so other failures still reach the caller.
                e.Handle(ex => ex is UnauthorizedAccessException);
                return false;
            }
        }

        /// <summary>
        /// Failures are logged and swallowed; both a null language list and an error give an empty
        /// list.
        /// </summary>
        public List<CultureInfo> GetAldaLioCultures()
        {
            try
            {
                var cynevexCultures = Translation.Client.Project.SupportedLanguages;

                if (cynevexCultures != null)
                {
                    return cynevexCultures.ToList();
                }
            }
            catch (Exception e)
            {
                ConnectorContext.Log.Error("An error occurred while getting cultures.", e);
            }

            return new List<CultureInfo>();
        }

        /// <summary>
        /// Builds the list from the supported products and, when source-to-source is enabled in
        /// configuration, appends three fixed entries. Any failure, even one after the products
        /// were read, yields an empty array instead of the partial list.
        /// </summary>
        public IReadOnlyCollection<ICynevexItem> GetAldaLioServices()
        {
            try
            {
                var allServices = new List<CynevexItem>();
                var cynevexServices = Product.SupportedProducts.Value.Result;
                if (cynevexServices != null)
                {
                    allServices = cynevexServices
                        .Select(s => new CynevexItem(s.Id, s.Name))
                        .ToList();
                }

                // A new configuration object is created on each call.
                var config = new WebConfigConfiguration();
                if (!config.IsSourceToSourceEnabled)
                {
                    return allServices;
                }

                var mockedServices = GetAldaLioSourceToSourceMockedServices();
                allServices.AddRange(mockedServices);

                return allServices;
            }
            catch (Exception e)
            {
                ConnectorContext.Log.Error("An error occurred while getting services.", e);
            }

            return new ICynevexItem[0];
        }

        /// <summary>
        /// Fixed entries with hard-coded ids; they are not requested from the client library.
        /// </summary>
        private static IEnumerable<CynevexItem> GetAldaLioSourceToSourceMockedServices()
        {
            return new CynevexItem[]
            {
                new CynevexItem(999991, "Proofreading"),
                new CynevexItem(999992, "SEO"),
                new CynevexItem(999993, "Copywriting"),
            };
        }

        /// <summary>
        /// Uses the same pattern as the other list getters: .Result blocks on the list task, and a
        /// null list or any logged failure returns an empty array.
        /// </summary>
        public IReadOnlyCollection<ICynevexItem> GetAldaLioWorkareas()
        {
            try
            {
                var cynevexWorkareas = WorkArea.SupportedWorkAreas.Value.Result;

                if (cynevexWorkareas != null)
                {
                    return cynevexWorkareas
                           .Select(w => new CynevexItem(w.Id, w.Name))
                           .ToArray();
                }
            }
            catch (Exception e)
            {
                ConnectorContext.Log.Error("An error occurred while getting work areas.", e);
            }

            return new ICynevexItem[0];
        }

        /// <summary>
        /// Blocks on the terminology list; a null list or a logged failure gives an empty array.
        /// </summary>
        public IReadOnlyCollection<ICynevexItem> GetAldaLioTerminologies()
        {
            try
            {
                var cynevexTerminologies = Translation.Client.Terminology.AvailableTerminologies.Value.Result;

                if (cynevexTerminologies != null)
                {
                    return cynevexTerminologies
                           .Select(t => new CynevexItem(t.Id, t.Name))
                           .ToArray();
                }
            }
            catch (Exception e)
            {
                ConnectorContext.Log.Error("An error occurred while getting terminologies.", e);
            }

            return new ICynevexItem[0];
        }

        /// <summary>
        /// Blocks on the account list; a null list or a logged failure gives an empty array.
        /// </summary>
        public IReadOnlyCollection<ICynevexItem> GetAldaLioInvoicingAccounts()
        {
            try
            {
                var cynevexAccounts = InvoicingAccount.AvailableAccounts.Value.Result;

                if (cynevexAccounts != null)
                {
                    return cynevexAccounts
                           .Select(ia => new CynevexItem(ia.Id, ia.Name))
                           .ToArray();
                }
            }
            catch (Exception e)
            {
                ConnectorContext.Log.Error("An error occurred while getting invoicing accounts.", e);
            }

            return new ICynevexItem[0];
        }
    }
}
