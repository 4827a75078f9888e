/*
 * Declares the gateway to the translation platform. Callers read the cultures, services,
 * workareas, invoicing accounts and terminologies that fill checkout choices. They create a
 * project from validated document ids. They then look a project up again by correlation id, wait
 * for an assignment's delivered documents, and fetch translated frames per document.
 */
using System.Collections.Generic;
using System.Threading.Tasks;
using AldaLio.Connectors.Core.Basket;
using AldaLio.Connectors.Core.Settings;
using AldaLio.Translation.Client;
using System;
using System.Globalization;

namespace AldaLio.Connectors.Core.Api
{
    public interface IApiManager
    {
        /// <summary>
        /// A property that returns a task, so callers must await it to get the limit.
        /// </summary>
        Task<int> MaxDocumentsPerProject { get; }

        List<CultureInfo> GetAldaLioCultures();

        IReadOnlyCollection<ICynevexItem> GetAldaLioServices();

        IReadOnlyCollection<ICynevexItem> GetAldaLioWorkareas();

        IReadOnlyCollection<ICynevexItem> GetAldaLioInvoicingAccounts();

        IReadOnlyCollection<ICynevexItem> GetAldaLioTerminologies();

        /// <summary>
        /// The correlation id passed here is the same key FindProject takes later.
        /// </summary>
        Task<Project> CreateProjectAsync(
            ICheckoutMetadata metadata,
            Guid correlationId,
            IEnumerable<int> validatedDocumentsIds,
            bool demoMode,
            IReadOnlyCollection<CultureInfo> targetCultures);

        Task<List<UniqueFrame>> GetTranslatedDocument(Guid projectId, int cynevexAssignmentId, int documentId);

        Task<Translation.Client.Project> FindProject(Guid correlationId);

        Task<IReadOnlyCollection<DeliveredDocument>> WaitForFinish(Translation.Client.Assignment assignment);

        bool IsAccessAllowed();
    }
}
