/*
 * Tracks one target-language assignment of a project as a list of translated items and works out
 * the assignment's overall state from those items' statuses. Import matches each delivered
 * document to an item by DocumentId and looks up that item's exported field descriptions in the
 * project's stored fields. It hands both to the item importer and marks the item Imported. Cancel
 * and Fail overwrite the status of every item. Status, Imported and HasError are recomputed on
 * each read, so they change straight after any of these calls.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using AldaLio.Connectors.Core.Api;
using AldaLio.Connectors.Core.ErrorMessages;
using AldaLio.Connectors.Core.Exceptions;
using AldaLio.Connectors.Core.Fields;
using AldaLio.Connectors.Core.Repository;
using AldaLio.Connectors.Core.Settings;

namespace AldaLio.Connectors.Core.Project
{
    public class Assignment : IAssignment
    {
        public Assignment(int cynevexId, List<ITranslatedItem> translatedItems,
            ILanguageMapping sourceLanguageMapping, ILanguageMapping targetLanguageMapping)
        {
            CynevexId = cynevexId;
            TranslatedItems = translatedItems;
            SourceLanguageMapping = sourceLanguageMapping;
            TargetLanguageMapping = targetLanguageMapping;
        }

        public List<ITranslatedItem> TranslatedItems { get; set; }

        /// <summary>
        /// The checks run in a fixed order and the first match wins. An empty list counts as
        /// Finished, any Translating item makes it InProgress, then all-cancelled gives Cancelled
        /// and all Imported/ReImported gives Finished. Every other mix falls to Error: items
        /// [Imported, TranslationCancelled] pass none of the checks and return Error.
        /// </summary>
        public AssignmentStatus Status
        {
            get
            {
                if (TranslatedItems.Count == 0)
                    return AssignmentStatus.Finished;

                if (TranslatedItems.Any(item => item.Status == TranslatedItemStatus.Translating))
                    return AssignmentStatus.InProgress;

                if (TranslatedItems.All(item => item.Status == TranslatedItemStatus.TranslationCancelled))
                    return AssignmentStatus.Cancelled;

                if (TranslatedItems.All(item => item.Status == TranslatedItemStatus.Imported || item.Status == TranslatedItemStatus.ReImported))
                    return AssignmentStatus.Finished;

                return AssignmentStatus.Error;
            }
        }

        public int CynevexId { get; set; }

        public ILanguageMapping SourceLanguageMapping { get; set; }
        public ILanguageMapping TargetLanguageMapping { get; set; }

        /// <summary>
        /// Unlike Status, an empty item list yields false here because Any() fails first, so an
        /// assignment with no items is Finished but not Imported.
        /// </summary>
        public bool Imported => TranslatedItems.Any() && TranslatedItems.All(item => item.Status == TranslatedItemStatus.Imported || item.Status == TranslatedItemStatus.ReImported);

        public bool HasError => TranslatedItems.Any(item => item.Status.IsError);

        /// <summary>
        /// Delivered documents are processed in the order given. Items without a delivered document
        /// keep their current status.
        /// </summary>
        public void Import(IProject project, IEnumerable<DeliveredDocument> deliveredDocuments, IProjectFieldsRepository fieldRepository, IItemImporter itemImporter)
        {
            foreach (var assignmentDocument in deliveredDocuments)
            {
                // Get the associated translated item
                var translatedItem = TranslatedItems.FirstOrDefault(i => i.DocumentId == assignmentDocument.Id);
                // A delivered document with no matching item is logged as a warning and skipped
                // rather than failing the whole import.
                if (translatedItem == null)
                {
                    ConnectorContext.Log.Warning(
                        $"Delivered translation agency assignment contains more delivered documents than client assignment {TargetLanguageMapping?.CmsLanguage} for project \"{project.Title}\" ({project.Id}, {project.CynevexId}).");
                    continue;
                }

                // Only ConnectorException is caught, so a failing item gets an exception status
                // and the next document is still tried. Any other exception type leaves the loop,
                // and the remaining documents stay unprocessed.
                try
                {
                    // If the item has already been imported skip it.
                    if (translatedItem.Status == TranslatedItemStatus.Imported || translatedItem.Status == TranslatedItemStatus.ReImported)
                    {
                        continue;
                    }

                    // The project's stored fields are fetched from the repository again for every
                    // document that reaches this point.
                    IEnumerable<ExportedFieldDescription> exportedFieldDescriptions
                        = GetExportedFieldDescriptionsForItem(fieldRepository.FindProjectFields(project.Id), translatedItem.ItemId);

                    itemImporter.ImportItem(translatedItem, exportedFieldDescriptions, assignmentDocument.DeliveredFrames, SourceLanguageMapping, TargetLanguageMapping, project.Owner);

                    // This is reached only when ImportItem returns without throwing, so a failed
                    // import never ends up marked Imported.
                    translatedItem.Status = TranslatedItemStatus.Imported;
                }
                catch (ConnectorException e)
                {
                    translatedItem.Status = TranslatedItemStatus.Exception(e);
                    ConnectorContext.Log.Error(
                        $"An error occurred while importing item {translatedItem.ItemId} for finished assignment {TargetLanguageMapping?.CmsLanguage} for project \"{project.Title}\" ({project.Id}, {project.CynevexId}).",
                        e
                    );
                }
            }
        }

        /// <summary>
        /// Falls back to an empty list when the project has no stored fields or has none for this
        /// item, so the importer never receives null from here.
        /// </summary>
        private static IEnumerable<ExportedFieldDescription> GetExportedFieldDescriptionsForItem(ProjectFields projectFields, Ids.Id translatedItemId)
        {
            IReadOnlyCollection<ExportedFieldDescription> exportedFieldDescriptions = projectFields?.ProjectFieldsItems
                .FirstOrDefault(x => x.ItemId == translatedItemId)?.ExportedFieldDescriptions;
            return exportedFieldDescriptions ?? new List<ExportedFieldDescription>();
        }

        /// <summary>
        /// Overwrites every item, including already imported ones, so Status becomes Cancelled for
        /// any non-empty list.
        /// </summary>
        public void Cancel()
        {
            foreach (var item in TranslatedItems)
            {
                item.Status = TranslatedItemStatus.TranslationCancelled;
            }
        }

        /// <summary>
        /// Every item, whatever its current status, gets an exception status built from the same
        /// exception, so HasError depends on that status's IsError.
        /// </summary>
        public void Fail(Exception exception)
        {
            TranslatedItems.ForEach(i => i.Status = TranslatedItemStatus.Exception(exception));
        }
    }
}
