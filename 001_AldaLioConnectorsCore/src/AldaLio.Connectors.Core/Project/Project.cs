/*
 * Holds a translation project with its assignments and works out the project's overall status,
 * error state and import state from them on each read. Re-import takes either one item or a whole
 * assignment and fetches the project's stored fields once. It re-imports eligible items
 * concurrently in chunks through the document importer, then runs the post-re-import actions and
 * saves the project through the repository. Fail and Update change the assignment list in place,
 * so every derived property reflects them right away.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Threading.Tasks;
using AldaLio.Connectors.Core.Exceptions;
using AldaLio.Connectors.Core.Fields;
using AldaLio.Connectors.Core.Repository;

namespace AldaLio.Connectors.Core.Project
{
    public sealed class Project : IProject
    {
        private readonly List<IAssignment> assignments;

        public Project(Guid id, int cynevexId, IReadOnlyCollection<IAssignment> assignments,
            DateTimeOffset creationDate, int wordsNumber, bool demoMode, Uri projectUrl,
            string title, string briefing, DateTimeOffset deadline, int accountId,
            int terminologyId, int serviceId, int workAreaId, User owner)
        {
            Id = id;
            CynevexId = cynevexId;
            // ToList copies the given assignments into a list the project owns, so Update can
            // replace entries without touching the caller's collection.
            this.assignments = assignments.ToList();
            Created = creationDate;
            WordsNumber = wordsNumber;
            DemoMode = demoMode;
            Url = projectUrl;
            Title = title;
            Briefing = briefing;
            Deadline = deadline;
            AccountId = accountId;
            TerminologyId = terminologyId;
            ServiceId = serviceId;
            WorkAreaId = workAreaId;
            Owner = owner;
        }

        public Guid Id { get; }
        public Uri Url { get; }

        public IReadOnlyCollection<IAssignment> Assignments => assignments;
        public bool DemoMode { get; }
        public DateTimeOffset Created { get; }
        public int WordsNumber { get; }

        /// <summary>
        /// This uses the same first-match order as Assignment.Status, but a mix of Finished and
        /// Cancelled counts as Success here. Assignments [Finished, Cancelled] fail the
        /// all-cancelled check and pass the next one. An assignment in Error, with none InProgress,
        /// makes the project Error.
        /// </summary>
        public ProjectStatus Status
        {
            get
            {
                if (Assignments.Count == 0)
                    return ProjectStatus.Success; // If there are no assignments everything is finished.

                if (Assignments.Any(a => a.Status == AssignmentStatus.InProgress))
                    return ProjectStatus.InProgress;

                if (Assignments.All(a => a.Status == AssignmentStatus.Cancelled))
                    return ProjectStatus.Cancelled;

                if (Assignments.All(a => a.Status == AssignmentStatus.Finished || a.Status == AssignmentStatus.Cancelled))
                    return ProjectStatus.Success;

                return ProjectStatus.Error;
            }
        }

        /// <summary>
        /// A resource text is looked up only when some assignment has an error; a null lookup
        /// result becomes an empty string.
        /// </summary>
        public string ErrorMessage => ErrorMessages.ErrorMessages.ResourceManager.GetString(ErrorMessageKey) ?? string.Empty;

        public string ErrorMessageKey => HasError ? "containsErrors" : string.Empty;

        public int CynevexId { get; }

        /// <summary>
        /// All() on an empty assignment list is true, so a project without assignments counts as
        /// Imported.
        /// </summary>
        public bool Imported => Assignments.All(item => item.Imported);

        public bool HasError => Assignments.Any(assignment => assignment.HasError);

        public string Title { get; }

        public string Briefing { get; }

        public DateTimeOffset Deadline { get; }

        public int AccountId { get; }

        public int TerminologyId { get; }

        public int ServiceId { get; }

        public int WorkAreaId { get; }

        public User Owner { get; }

        /// <summary>
        /// Cancelled, Error and Success all count as completed; only InProgress does not.
        /// </summary>
        public bool IsCompleted => Status != ProjectStatus.InProgress;

        /// <summary>
        /// First() throws InvalidOperationException when there are no assignments, so callers need
        /// at least one assignment.
        /// </summary>
        public CultureInfo SourceLanguage => Assignments.First().SourceLanguageMapping.CmsLanguage;

        public async Task ReImportDocument(IProjectRepository projectRepository, IProjectFieldsRepository projectFieldsRepository, IDocumentImporter documentImporter,
            IUserManager userManager, IEnumerable<IPostReimportAction> postReimportActions, int documentId, int assignmentId, string targetLanguage)
        {
            // The assignment must match both the id and the target culture's Name. First throws
            // when no assignment or no item with that DocumentId matches.
            var assignment = Assignments.First(a => a.CynevexId == assignmentId && a.TargetLanguageMapping.CmsLanguage.Name == targetLanguage);
            ITranslatedItem translatedItem = assignment.TranslatedItems.First(ti => ti.DocumentId == documentId);

            await ReImportItems(projectRepository, projectFieldsRepository, documentImporter, userManager, postReimportActions, assignment, translatedItem);
        }

        public async Task ReImportAssignment(IProjectRepository projectRepository, IProjectFieldsRepository projectFieldsRepository, IDocumentImporter documentImporter,
            IUserManager userManager, IEnumerable<IPostReimportAction> postReimportActions, int assignmentId, string targetLanguage)
        {
            var assignment = Assignments.First(a => a.CynevexId == assignmentId && a.TargetLanguageMapping.CmsLanguage.Name == targetLanguage);

            // All of the assignment's items are passed on; ReImportItem later skips those that are
            // not eligible.
            await ReImportItems(projectRepository, projectFieldsRepository, documentImporter, userManager, postReimportActions, assignment, assignment.TranslatedItems.ToArray());
        }

        private async Task ReImportItems(IProjectRepository projectRepository, IProjectFieldsRepository projectFieldsRepository, IDocumentImporter documentImporter,
            IUserManager userManager, IEnumerable<IPostReimportAction> postReimportActions, IAssignment assignment, params ITranslatedItem[] translatedItems)
        {
            ProjectFields projectFields = projectFieldsRepository.FindProjectFields(Id);

            // Items inside one chunk are re-imported concurrently through Task.WhenAll. Each chunk
            // is awaited before the next one starts, which limits how many imports run at once.
            IReadOnlyCollection<IReadOnlyCollection<ITranslatedItem>> translatedItemChunks = translatedItems.SplitIntoChunksOf(10);
            foreach (IReadOnlyCollection<ITranslatedItem> translatedItemChunk in translatedItemChunks)
            {
                await Task.WhenAll(
                    translatedItemChunk.Select(i =>
                        ReImportItem(documentImporter, userManager, assignment, projectFields, i))
                );
            }

            // Post actions receive every requested item, including ones skipped as not eligible.
            // If an exception other than ConnectorException escapes a chunk, WhenAll rethrows, and
            // neither these actions nor the save below run.
            RunPostReimportActions(assignment, postReimportActions, translatedItems);

            // Saving comes last, so it persists the statuses set during the re-import and by the
            // post actions.
            projectRepository.SaveProject(this);
        }

        private async Task ReImportItem(IDocumentImporter documentImporter, IUserManager userManager, IAssignment assignment, ProjectFields projectFields,
            ITranslatedItem translatedItem)
        {
            // Only items that were already imported, re-imported or in an error state are
            // re-imported. Translating or cancelled items return untouched.
            if (translatedItem.Status != TranslatedItemStatus.Imported &&
                translatedItem.Status != TranslatedItemStatus.ReImported &&
                !translatedItem.Status.IsError)
            {
                return;
            }

            try
            {
                IEnumerable<ExportedFieldDescription> exportedFieldDescriptions =
                    GetExportedFieldDescriptionsForItem(projectFields, translatedItem.ItemId);
                await documentImporter.ImportDocument(this, assignment, translatedItem, exportedFieldDescriptions,
                    userManager.GetCurrentUser());
            }
            catch (ConnectorException connectorException)
            {
                // A ConnectorException marks only this item, so the other items in the chunk carry
                // on.
                translatedItem.Status = TranslatedItemStatus.Exception(connectorException);
                ConnectorContext.Log.Error(
                    $"Error occurred during project re-import. Project ID: {Id}; Assignment ID: {assignment.CynevexId}.",
                    connectorException
                );
            }
        }

        private void RunPostReimportActions(IAssignment assignment, IEnumerable<IPostReimportAction> postReimportActions, params ITranslatedItem[] translatedItems)
        {
            // Each action runs in its own try block, so a failing action is logged and the
            // remaining actions still run.
            foreach (IPostReimportAction postReimportAction in postReimportActions)
            {
                try
                {
                    postReimportAction.RunPostReimport(this, assignment, translatedItems);
                }
                catch (Exception exception)
                {
                    ConnectorContext.Log.Error(
                        $"Error occurred while performing a post import action. Assignment ID {assignment.CynevexId}.",
                        exception
                    );
                }
            }
        }

        private static IEnumerable<ExportedFieldDescription> GetExportedFieldDescriptionsForItem(ProjectFields projectFields, Ids.Id translatedItemId)
        {
            IReadOnlyCollection<ExportedFieldDescription> exportedFieldDescriptions = projectFields?.ProjectFieldsItems
                .FirstOrDefault(x => x.ItemId == translatedItemId)?.ExportedFieldDescriptions;
            return exportedFieldDescriptions ?? new List<ExportedFieldDescription>();
        }

        public void Fail(Exception exception)
        {
            // Only InProgress assignments are failed. Finished, cancelled or errored ones keep
            // their item statuses.
            foreach (var assignment in Assignments.Where(a => a.Status == AssignmentStatus.InProgress))
            {
                assignment.Fail(exception);
            }
        }

        public void Update(IAssignment updatedAssignment)
        {
            // A match needs the same id and an equal target language mapping. An unmatched
            // assignment is ignored, not added.
            IAssignment assignment = assignments.FirstOrDefault(a => a.CynevexId == updatedAssignment.CynevexId && a.TargetLanguageMapping.Equals(updatedAssignment.TargetLanguageMapping));

            if (assignment == null)
            {
                return;
            }

            // Replacing the entry at the found index keeps the assignment's position in the list.
            assignments[assignments.IndexOf(assignment)] = updatedAssignment;
        }
    }
}
