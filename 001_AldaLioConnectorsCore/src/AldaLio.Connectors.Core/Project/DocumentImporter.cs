/*
 * Re-imports a single translated item. It downloads the translated document for the item's
 * DocumentId through the API manager, then passes the delivered frames and the assignment's
 * language mappings to the item importer and marks the item ReImported. When the service reports
 * the assignment as not finished, the item's status is set to match the remote state instead.
 */
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using AldaLio.Connectors.Core.Api;
using AldaLio.Connectors.Core.ErrorMessages;
using AldaLio.Connectors.Core.Exceptions;
using AldaLio.Connectors.Core.Fields;
using AldaLio.Connectors.Core.Repository;

namespace AldaLio.Connectors.Core.Project
{
    public class DocumentImporter : IDocumentImporter
    {
        private readonly IApiManager apiManager;
        private readonly IItemImporter itemImporter;

        public DocumentImporter(IApiManager apiManager, IItemImporter itemImporter)
        {
            this.apiManager = apiManager;
            this.itemImporter = itemImporter;
        }

        public async Task ImportDocument(IProject project, IAssignment assignment, ITranslatedItem translatedItem,
            IEnumerable<ExportedFieldDescription> itemExportedFieldDescriptions, User importAuthor)
        {
            if (assignment == null) throw new ArgumentNullException(nameof(assignment));
            if (translatedItem == null) throw new ArgumentNullException(nameof(translatedItem));

            // Only AssignmentNotFinishedException is handled here. Every other exception from the
            // download or the import reaches the caller with the item's status unchanged.
            try
            {
                ConnectorContext.Log.Info(
                    $"Re-importing item {translatedItem.ItemId} for assignment translated to '{assignment.TargetLanguageMapping?.CmsLanguage}' in project '{project.Title}' ({project.Id})");
                // If the service throws AssignmentNotFinishedException, control jumps to the
                // handler, and neither the import nor the ReImported status happens.
                var deliveredFrames = await apiManager.GetTranslatedDocument(project.Id, assignment.CynevexId, translatedItem.DocumentId);

                itemImporter.ImportItem(translatedItem, itemExportedFieldDescriptions, deliveredFrames, assignment.SourceLanguageMapping,
                    assignment.TargetLanguageMapping, importAuthor);

                translatedItem.Status = TranslatedItemStatus.ReImported;
                ConnectorContext.Log.Info(
                    $"Item {translatedItem.ItemId} for assignment translated to '{assignment.TargetLanguageMapping?.CmsLanguage}' in project '{project.Title}' ({project.Id}) was successfully re-imported.");
            }
            catch (AssignmentNotFinishedException e)
            {
                // InProgress maps back to Translating and Cancelled to TranslationCancelled. Any
                // other reported status leaves the item's status as it was, though the log line
                // below is still written.
                if (e.Status == Translation.Client.AssignmentStatus.InProgress)
                {
                    translatedItem.Status = TranslatedItemStatus.Translating;
                }

                if (e.Status == Translation.Client.AssignmentStatus.Cancelled)
                {
                    translatedItem.Status = TranslatedItemStatus.TranslationCancelled;
                }

                ConnectorContext.Log.Info(
                    $"Item's {translatedItem.ItemId} status for assignment being translated to '{assignment.TargetLanguageMapping?.CmsLanguage}' in project '{project.Title}' ({project.Id}) was successfully updated to '{translatedItem.Status}'.");
            }
        }
    }
}
