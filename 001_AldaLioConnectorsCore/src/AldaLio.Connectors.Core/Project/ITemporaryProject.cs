/*
 * Declares a project that exists locally before the platform project is created. It holds checkout
 * metadata, items, word count, demo flag, status and error details. StartProjectCreationAsync and
 * RetryProjectCreation take the same five collaborators: project and fields repositories, API
 * manager, assignment factory and document ordering strategy. The temporary project therefore
 * keeps no references to them between calls.
 */
using System;
using System.Collections.ObjectModel;
using System.Threading.Tasks;
using AldaLio.Connectors.Core.Api;
using AldaLio.Connectors.Core.Basket;
using AldaLio.Connectors.Core.Repository;

namespace AldaLio.Connectors.Core.Project
{
    public interface ITemporaryProject
    {
        ICheckoutMetadata Metadata { get; }

        Guid Id { get; }

        ReadOnlyCollection<ITemporaryProjectItem> Items { get; }

        DateTimeOffset Created { get; }

        int WordsNumber { get; }

        bool DemoMode { get; }

        bool HasError { get; }

        TemporaryProjectStatus Status { get; }

        string ErrorMessage { get; }

        /// <summary>
        /// Kept apart from ErrorMessage, so the status text and the exception details can be read
        /// on their own.
        /// </summary>
        string ExceptionInfo { get; }

        Task StartProjectCreationAsync(
            IProjectRepository projectRepository,
            IProjectFieldsRepository projectFieldsRepository,
            IApiManager apiManager,
            IAssignmentFactory assignmentFactory,
            IDocumentOrderingStrategy documentOrderingStrategy);

        /// <summary>
        /// Takes the same collaborators as StartProjectCreationAsync, so callers can pass the same
        /// set again when retrying.
        /// </summary>
        Task RetryProjectCreation(
            IProjectRepository projectRepository,
            IProjectFieldsRepository projectFieldsRepository,
            IApiManager apiManager,
            IAssignmentFactory assignmentFactory,
            IDocumentOrderingStrategy documentOrderingStrategy);
    }
}
