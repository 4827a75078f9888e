/*
 * Writes a translated item back into the CMS as a language branch of its source content.
 * ImportItem loads the original and fetches or creates the branch for the item's CMS language. It
 * makes that branch writable, and on a new branch it first copies the URL segment and property
 * values from the original. Each translated field is then matched to a property and converted by
 * ImportContent, and the branch is saved checked in. Failures are logged and returned rather than
 * thrown, so a null result means success.
 */
using System.Globalization;
using System.Linq;
using EPiServer;
using EPiServer.Core;
using EPiServer.DataAbstraction;
using EPiServer.Data.Entity;
using EPiServer.Web;
using AldaLio.Connectors.Core;
using AldaLio.Connectors.Core.Ids;
using AldaLio.Connectors.Core.Project;
using AldaLio.EpiServer.Translation.AddOn.Extensions;
using AldaLio.EpiServer.Translation.AddOn.Helpers;

namespace AldaLio.EpiServer.Translation.AddOn
{
    public class EpiItemImporter : IItemImporter
    {
        private readonly IContentRepository contentRepository;

        public EpiItemImporter(IContentRepository contentRepository)
        {
            this.contentRepository = contentRepository;
        }

        /// <summary>
        /// On success the saved version's WorkID is stored on translatedItem.
        /// </summary>
        public System.Exception ImportItem(TranslatedItem translatedItem, CultureInfo sourceLanguage, User owner)
        {
            try
            {
                var originalContent = contentRepository.Get<IContent>(translatedItem.ItemId.ToContentReference());
                // TryGet uses the reference without a version so that any existing branch in the
                // target language is found; false means the branch must be created.
                var isNewBranch = !contentRepository.TryGet(
                    translatedItem.ItemId.ToContentReference().ToReferenceWithoutVersion(),
                    new CultureInfo(translatedItem.CmsLanguage),
                    out IContent targetContent);

                if (isNewBranch)
                {
                    targetContent = contentRepository.CreateLanguageBranch<IContent>(originalContent.ContentLink,
                        new LanguageSelector(translatedItem.CmsLanguage));
                }

                // Content from the repository may be read-only, so both checks swap in a writable
                // clone before fields are set; in the block case, "as IContent" gives null if the
                // clone is not content.
                if (targetContent is IReadOnly<IContent> readOnlyContent && readOnlyContent.IsReadOnly)
                {
                    targetContent = readOnlyContent.CreateWritableClone();
                }

                if (targetContent is IReadOnly<BlockData> readOnlyBlock && readOnlyBlock.IsReadOnly)
                {
                    targetContent = readOnlyBlock.CreateWritableClone() as IContent;
                }

                // A branch with a blank name takes the original's name.
                if (targetContent != null && string.IsNullOrWhiteSpace(targetContent.Name))
                {
                    targetContent.Name = originalContent.Name;
                }

                // Only a new branch gets the original's URL segment and values; an existing
                // translation keeps everything except the translated fields.
                if (isNewBranch)
                {
                    SetLinkUrl(originalContent, targetContent);
                    CopyOriginalContentRecursively(targetContent, originalContent);
                }

                foreach (var translatedField in translatedItem.TranslatedFields)
                {
                    // Ordinary fields match by property definition ID; metadata fields match only
                    // when the content type equals the ID's page type and the property name is
                    // equal.
                    var property = targetContent.Property.FirstOrDefault(p =>
                    {
                        if (!(translatedField.FieldId is MetadataPropertyId metadataPropertyId))
                        {
                            return p.PropertyDefinitionID == translatedField.FieldId.GetIntId();
                        }

                        return targetContent.ContentTypeID == metadataPropertyId.PageTypeId && 
                               p.Name.Equals(metadataPropertyId.MetadataPropertyName);
                    });

                    if (property == null)
                    {
                        ConnectorContext.Log.Warning($"Property for import was not found, field ID: {translatedField.FieldId}.");
                        continue;
                    }

                    // Block-valued and read-only properties are left untouched.
                    if (property.Value is BlockData || property.IsReadOnly)
                    {
                        continue;
                    }

                    ImportContent(translatedField, property);
                }

                // AccessLevel.NoAccess makes the save skip the access check.
                contentRepository.Save(targetContent, EPiServer.DataAccess.SaveAction.CheckIn, EPiServer.Security.AccessLevel.NoAccess);

                if (targetContent != null)
                {
                    translatedItem.ImportedItemReferenceId = targetContent.ContentLink.WorkID;
                }

                return null;
            }
            catch (System.Exception exception)
            {
                ConnectorContext.Log.Error("Error occurred while importing an item.", exception);
                return exception;
            }
        }

        private void SetLinkUrl(IContent originalContent, IContent targetContent)
        {
            if (targetContent is PageData targetPage && originalContent is PageData originalPage)
            {
                targetPage.URLSegment = originalPage.URLSegment;
            }
        }
        
        /// <summary>
        /// The metadata URL segment is made URL-friendly. Other non-XHTML values are HTML-decoded
        /// first, so "&amp;amp;" becomes "&amp;". XhtmlString values keep their markup as received.
        /// </summary>
        private void ImportContent(TranslatedField translatedField, PropertyData property)
        {
            if (property.IsMetaData && property.Name.Equals("PageURLSegment"))
            {
                property.Value = UrlSegment.GetUrlFriendlySegment(translatedField.TranslatedContent);
                return;
            }
            if (property.PropertyValueType != typeof(XhtmlString))
            {
                var decodedContent = System.Web.HttpUtility.HtmlDecode(translatedField.TranslatedContent);
                property.Value = PropertyConversionHelper.CreateProperty(property, decodedContent);
                return;
            }
            property.Value = PropertyConversionHelper.CreateProperty(property, translatedField.TranslatedContent);
        }

        /// <summary>
        /// Walks the CLR properties of the original's type and copies each value into the
        /// same-named CMS property on the target. Block values are cloned and recursed into, so
        /// nested block properties are copied too. A required property whose original value is null
        /// is made not required.
        /// </summary>
        private void CopyOriginalContentRecursively(IContentData targetContent, IContentData originalContent)
        {
            foreach (var propertyInfo in originalContent.GetType().GetProperties())
            {
                // CLR members with no CMS property of that name on the target are skipped.
                if (propertyInfo == null || targetContent.Property[propertyInfo.Name] == null)
                {
                    continue;
                }

                var originalValue = originalContent.Property[propertyInfo.Name].Value;
                if (originalValue is BlockData originalBlock)
                {
                    targetContent.Property[propertyInfo.Name].Value = originalBlock.CreateWritableClone();
                    CopyOriginalContentRecursively((BlockData)targetContent.Property[propertyInfo.Name].Value, originalBlock);
                }
                else
                {
                    targetContent.Property[propertyInfo.Name].Value = originalValue;
                }

                if (originalContent.Property[propertyInfo.Name].Value == null &&
                    targetContent.Property[propertyInfo.Name] != null &&
                    targetContent.Property[propertyInfo.Name].IsRequired)
                {
                    targetContent.Property[propertyInfo.Name].IsRequired = false;
                }
            }
        }
    }
}
