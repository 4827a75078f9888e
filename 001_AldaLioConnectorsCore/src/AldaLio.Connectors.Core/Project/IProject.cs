/*
 * Declares a connector-side translation project. It exposes identity, URL, assignments, checkout
 * data (title, briefing, deadline, account, terminology, service and workarea ids), owner, word
 * count, status and error details. Its assignments come from IAssignment. Update takes a changed
 * assignment, and Fail records an exception for the whole project. Re-import methods receive their
 * repositories, importer, user manager and post-re-import actions from the caller instead of
 * holding them.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Threading.Tasks;
using AldaLio.Connectors.Core.Repository;

namespace AldaLio.Connectors.Core.Project
{
    public interface IProject
    {
        Guid Id { get; }

        Uri Url { get; }

        IReadOnlyCollection<IAssignment> Assignments { get; }

        bool DemoMode { get; }

        DateTimeOffset Created { get; }

        int WordsNumber { get; }

        ProjectStatus Status { get; }

        string ErrorMessage { get; }

        string ErrorMessageKey { get; }

        int CynevexId { get; }

        bool Imported { get; }

        bool HasError { get; }

        string Title { get; }

        string Briefing { get; }

        DateTimeOffset Deadline { get; }

        int AccountId { get; }

        int TerminologyId { get; }

        int ServiceId { get; }

        int WorkAreaId { get; }

        User Owner { get; }

        bool IsCompleted { get; }

        CultureInfo SourceLanguage { get; }

        /// <summary>
        /// Re-imports a single document, named by document id, within the assignment given by id
        /// and target language.
        /// </summary>
        Task ReImportDocument(
            IProjectRepository projectRepository, 
            IProjectFieldsRepository projectFieldsRepository, 
            IDocumentImporter documentImporter, 
            IUserManager userManager, 
            IEnumerable<IPostReimportAction> postImportActions,
            int documentId,
            int assignmentId,
            string targetLanguage);

        /// <summary>
        /// Re-imports every document of one assignment, named by id and target language string.
        /// </summary>
        Task ReImportAssignment(
            IProjectRepository projectRepository,
            IProjectFieldsRepository projectFieldsRepository,
            IDocumentImporter documentImporter,
            IUserManager userManager,
            IEnumerable<IPostReimportAction> postReimportActions,
            int assignmentId,
            string targetLanguage);

        void Fail(Exception exception);

        void Update(IAssignment updatedAssignment);
    }
}
