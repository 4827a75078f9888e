/*
 * Writes translated field content back into EPiServer as a language version of the source item.
 * The source is loaded at the exact version that was sent for translation. The target language
 * branch is loaded or created, made writable, filled by the field importer from the two field
 * sets, and checked in as a new version. Fields on both sides come from the property extractor
 * followed by the field converter, so source and target reach the importer in the same form.
 * Errors other than connector exceptions are wrapped into a general connector exception.
 */
using System.Collections.Generic;
using System.Linq;
using EPiServer;
using EPiServer.Core;
using EPiServer.Data;
using EPiServer.Data.Entity;
using EPiServer.DataAccess;
using EPiServer.Security;
using AldaLio.Connectors.Core;
using AldaLio.Connectors.Core.Exceptions;
using AldaLio.Connectors.Core.Fields;
using AldaLio.Connectors.Core.Project;
using AldaLio.Connectors.Core.Settings;
using AldaLio.Connectors.EpiServer.Extensions;
using AldaLio.Connectors.EpiServer.Fields;

namespace AldaLio.Connectors.EpiServer
{
    internal class EpiItemImporter : IItemImporter
    {
        private readonly IContentRepository contentRepository;
        private readonly IFieldImporter fieldImporter;
        private readonly IPropertyExtractor propertyExtractor;
        private readonly IFieldConverter<PropertyData> fieldConverter;

        public EpiItemImporter(
            IContentRepository contentRepository,
            IFieldImporter fieldImporter,
            IPropertyExtractor propertyExtractor,
            IFieldConverter<PropertyData> fieldConverter)
        {
            this.contentRepository = contentRepository;
            this.fieldImporter = fieldImporter;
            this.propertyExtractor = propertyExtractor;
            this.fieldConverter = fieldConverter;
        }

        /// <summary>
        /// The target mapping must have CmsLanguage set. The work id of the saved target is written
        /// back onto translatedItem as ImportedItemVersion.
        /// </summary>
        public void ImportItem(
            ITranslatedItem translatedItem,
            IEnumerable<ExportedFieldDescription> itemExportedFieldDescriptions,
            IEnumerable<UniqueFrame> deliveredContent,
            ILanguageMapping sourceLanguage,
            ILanguageMapping targetLanguage,
            User owner)
        {
            try
            {
                // The mapping is rejected before any content is read, because the target culture
                // is needed both to load the branch and to create it.
                if (targetLanguage.CmsLanguage == null)
                {
                    throw new CultureMappingNotFoundException(targetLanguage?.CynevexLanguage);
                }

                var isNewLanguageBranchToBeCreated = false;
                var sourceContentReference = translatedItem.ItemId.ToContentReference();
                // Pins the source to the version that was exported, so fields are compared against
                // the text that was actually translated. For example, ID 42 with SourceItemVersion
                // 7 loads version 7 of content 42.
                var sourceItemReferenceWithVersion = new ContentReference(
                    sourceContentReference.ID,
                    translatedItem.SourceItemVersion);
                var sourceContent = this.GetContentFor(sourceLanguage, sourceItemReferenceWithVersion);

                if (sourceContent == null)
                {
                    throw new ItemDoesNotExist(translatedItem.ItemId);
                }

                // The target is looked up without a version, in the target language.
                var targetContent = this.GetContentFor(
                    targetLanguage,
                    sourceContentReference.ToReferenceWithoutVersion());

                if (targetContent != null)
                {
                    isNewLanguageBranchToBeCreated = false;
                }
                else
                {
                    // When there is no branch in the target language yet, one is created from the
                    // source link, and the flag records this so the URL segment is copied further
                    // down.
                    targetContent = this.contentRepository.CreateLanguageBranch<IContent>(
                        sourceContent.ContentLink,
                        targetLanguage.CmsLanguage);
                    isNewLanguageBranchToBeCreated = true;
                }

                // Content from the repository can be read-only, so a writable clone is needed
                // before fields are assigned. Blocks get a second check on IReadOnly<BlockData>.
                if (targetContent is IReadOnly<IContent> clone && clone.IsReadOnly)
                {
                    targetContent = clone.CreateWritableClone();
                }

                if (targetContent is IReadOnly<BlockData> block && block.IsReadOnly)
                {
                    targetContent = block.CreateWritableClone() as IContent;
                }

                // When the target has a blank name, the source name is used instead.
                if (targetContent != null && string.IsNullOrWhiteSpace(targetContent.Name))
                {
                    targetContent.Name = sourceContent.Name;
                }

                // Only a newly created branch receives the source URL segment; an existing branch
                // keeps its own.
                if (isNewLanguageBranchToBeCreated)
                {
                    this.SetLinkUrl(sourceContent, targetContent);
                }

                var originalFields = this.GetFields(sourceContent);
                var targetFields = this.GetFields(targetContent);

                var importResult = this.fieldImporter.ImportFields(
                    originalFields,
                    targetFields,
                    itemExportedFieldDescriptions,
                    deliveredContent);

                // Leftover frames are only logged, and the save still goes ahead.
                if (importResult.RemainingFrames.Any())
                {
                    ConnectorContext.Log.Warning(
                        $"Not all frames were imported for item {translatedItem.ItemId}.");
                }

                // CheckIn with ForceNewVersion stores the import as a separate checked-in version
                // instead of overwriting an existing one.
                this.contentRepository.Save(
                    targetContent,
                    SaveAction.CheckIn | SaveAction.ForceNewVersion,
                    AccessLevel.NoAccess);

                if (targetContent != null)
                {
                    translatedItem.ImportedItemVersion = targetContent.ContentLink.WorkID;
                }

                // This runs after the save, so whatever Check does with the result happens with
                // the imported version already stored.
                importResult.Check(translatedItem.ItemId);
            }
            catch (System.Exception ex) when (!(ex is ConnectorException))
            {
                // Connector exceptions pass through as thrown; any other exception is wrapped, so
                // callers see a single connector exception type.
                throw new GeneralConnectorException(ex);
            }
        }

        /// <summary>
        /// Returns null instead of throwing when the reference does not exist in the mapping's CMS
        /// language.
        /// </summary>
        private IContent GetContentFor(ILanguageMapping language, ContentReference reference)
        {
            if (!this.contentRepository.TryGet(reference, language.CmsLanguage, out IContent sourceContent))
            {
                return null;
            }

            return sourceContent;
        }

        /// <summary>
        /// Select is lazy, so properties are converted only when the field importer enumerates
        /// them.
        /// </summary>
        private IEnumerable<IField> GetFields(IContentData content)
            => this.propertyExtractor.ExtractPropertiesFrom(content).Select(this.fieldConverter.Convert);

        /// <summary>
        /// Acts only when both sides are pages; any other content is left unchanged.
        /// </summary>
        private void SetLinkUrl(IContent originalContent, IContent targetContent)
        {
            if (targetContent is PageData targetPage && originalContent is PageData sourcePage)
            {
                targetPage.URLSegment = sourcePage.URLSegment;
            }
        }
    }
}
