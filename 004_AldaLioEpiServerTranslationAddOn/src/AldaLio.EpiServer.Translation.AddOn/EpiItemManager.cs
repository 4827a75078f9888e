/*
 * Lets the translation connector work with CMS content. It lists the translatable properties of an
 * item's latest version in the item's language as field metadata. It reads those same properties
 * back as strings, and it maps language names through LanguageHelper. GetItemFieldsMetadata
 * creates ids that GetItemFields later resolves against the same content, so both methods must
 * handle the same id kinds: a property definition id, or a page-type id plus name for a property
 * whose definition id is 0. Properties inside nested blocks are flattened into the one list.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using EPiServer.Core;
using AldaLio.Connectors.Core;
using AldaLio.Connectors.Core.Ids;
using AldaLio.Connectors.Core.Project;
using AldaLio.EpiServer.Translation.AddOn.Extensions;
using AldaLio.EpiServer.Translation.AddOn.Helpers;
using AldaLio.EpiServer.Translation.AddOn.Repository;
using AldaLio.EpiServer.Translation.AddOn.Strategies.Transaction;

namespace AldaLio.EpiServer.Translation.AddOn
{
    public class EpiItemManager : IItemManager
    {
        private readonly IContentRepository contentRepository;

        public EpiItemManager(IContentRepository contentRepository)
        {
            this.contentRepository = contentRepository;
        }

        public List<FieldMetadata> GetItemFieldsMetadata(Item item)
        {
            var content = contentRepository.GetLatestContent(item.Id.ToContentReference(), item.Language, true);

            var metadatas = new List<FieldMetadata>();
            var pageProperties = content.Property.Where(p => p.IsTranslatable());
            foreach (var pageProperty in pageProperties)
            {
                // A block is not a field on its own. Its inner translatable properties are added
                // to the same flat list instead.
                if (pageProperty.Type == PropertyDataType.Block)
                {
                    AddPropertyFramesRecursively(pageProperty.Value as IContentData, metadatas);
                    continue;
                }

                Id id;
                // A definition id of 0 cannot identify the property, so it is keyed by the item's
                // template id and the property name.
                if (pageProperty.PropertyDefinitionID != 0)
                {
                    id = new IntId(pageProperty.PropertyDefinitionID);
                }
                else
                {
                    id = new MetadataPropertyId(item.TemplateId.GetIntId(), pageProperty.Name);
                }

                metadatas.Add(new FieldMetadata(
                    id, pageProperty.TranslateDisplayName(), pageProperty.Type.ToString()));
            }

            return metadatas;
        }

        public List<Field> GetItemFields(List<FieldMetadata> metadatas, Item item)
        {
            var content = contentRepository.GetLatestContent(item.Id.ToContentReference(), item.Language, true);

            var fields = new List<Field>();
            foreach (var metadata in metadatas)
            {
                // A name-based id matches only when its page type equals this item's template id.
                // Any other id is looked up by definition id.
                var property = metadata.Id is MetadataPropertyId metadataPropertyId
                    ? content.Property.FirstOrDefault(prop =>
                        metadataPropertyId.PageTypeId == item.TemplateId.GetIntId() && 
                        metadataPropertyId.MetadataPropertyName.Equals(prop.Name))
                    : content.FindProperty(metadata.Id.GetIntId());

                // Metadata with no matching property on this content is skipped, so the result can
                // be shorter than the input list.
                if (property == null)
                {
                    continue;
                }
                
                fields.Add(new Field(metadata, PropertyConversionHelper.PropertyToString(property)));
            }

            return fields;
        }

        public Id GetFieldId(string value)
        {
            return value.GetPropertyId();
        }

        public System.Globalization.CultureInfo GetMappedLanguage(string language)
        {
            // Returns only the CynevexLanguage half of the mapping.
            return GetTargetLanguageMapping(language).CynevexLanguage;
        }

        public LanguageMapping GetTargetLanguageMapping(string language)
        {
            var cultureMapping = LanguageHelper.GetCultureMappingBySourceName(language);
            // An unknown source language name throws CultureNotFoundException instead of returning
            // null.
            if (cultureMapping == null)
            {
                throw new System.Globalization.CultureNotFoundException();
            }
            return new LanguageMapping(cultureMapping.CynevexLanguage, cultureMapping.CmsLanguage);
        }

        /// <summary>
        /// Inner block properties are keyed by definition id only, with no fallback to the name.
        /// </summary>
        private static void AddPropertyFramesRecursively(IContentData content, ICollection<FieldMetadata> metadatas)
        {
            var pageProperties = content.Property.Where(p => p.IsTranslatable());
            foreach (var pageProperty in pageProperties)
            {
                if (pageProperty.Type == PropertyDataType.Block)
                {
                    AddPropertyFramesRecursively(pageProperty.Value as IContentData, metadatas);
                    continue;
                }
                
                metadatas.Add(new FieldMetadata(new IntId(pageProperty.PropertyDefinitionID), 
                    pageProperty.TranslateDisplayName(), pageProperty.Type.ToString()));
            }
        }
    }
}
