/*
 * Contract for the translation service calls a connector makes. It reads reference lists
 * (cultures, products, work areas, invoicing accounts and terminologies) and takes a document
 * through upload, validation, project creation, waiting and retrieval. By parameter shape, the int
 * from UploadDocumentAsync feeds ValidateDocumentAsync, and validated ids feed CreateProjectAsync.
 * The project and assignment ids then feed the wait and retrieval calls.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Threading;
using System.Threading.Tasks;
using AldaLio.Connectors.Core.Api;
using AldaLio.Connectors.Core.Api.DeliveredDocument;
using AldaLio.Connectors.Core.MappingItems;
using AldaLio.Connectors.Core.Project;
using AldaLio.Translation.Client;

namespace AldaLio.Connectors.Core
{
    public interface IApiManager
    {
        /// <summary>
        /// This property is asynchronous, so it must be awaited to read the value.
        /// </summary>
        Task<int> MaxDocumentsPerProject { get; }

        List<CultureInfo> GetAldaLioCultures();

        List<Product> GetAldaLioProducts();

        List<WorkArea> GetAldaLioWorkareas();

        List<InvoicingAccount> GetAldaLioInvoicingAccounts();

        List<Terminology> GetAldaLioTerminologies();

        Task<int> UploadDocumentAsync(List<Frame> documentFrames, CultureInfo documentLanguage, CancellationToken cancellationToken);

        Task<Api.ValidationResult> ValidateDocumentAsync(int uploadedDocumentId, CancellationToken cancellationToken);

        Task<Api.Project> CreateProjectAsync(ProjectMetadata metadata, Guid correlationId, IEnumerable<int> validatedDocumentsIds, bool demoMode, IReadOnlyCollection<CultureInfo> targetCultures);

        Task<Api.Project> WaitForProjectFinish(Guid projectId);

        Task<Api.Assignment> WaitForAssignmentFinish(Guid projectId, int assignmentId);

        Task<List<DeliveredContent>> GetTranslatedDocument(Guid projectId, int cynevexAssignmentId, int documentId);

        Task<Api.Project> FindProject(Guid correlationId);
    }
}
