/*
 * Decides whether an item and its fields may be sent for translation, using the exclusion lists in
 * the stored field settings, which are read again on every call.
 */
using System.Linq;
using EPiServer;
using AldaLio.Connectors.Core;
using AldaLio.Connectors.Core.Ids;
using AldaLio.EpiServer.Translation.AddOn.Extensions;
using AldaLio.EpiServer.Translation.AddOn.Repository;
using AldaLio.EpiServer.Translation.AddOn.Settings;

namespace AldaLio.EpiServer.Translation.AddOn
{
    public class EpiValidator : IValidator
    {
        private readonly EpiSettingsRepository settingsRepository = new EpiSettingsRepository();

        /// <summary>
        /// Content from an external provider is rejected first. Otherwise the item fails if its
        /// template ID appears in either the excluded page type list or the excluded block type
        /// list.
        /// </summary>
        public CmsValidationErrorCode Validate(Item item)
        {
            if (item.Id.ToContentReference().IsExternalProvider)
            {
                return CmsValidationErrorCode.ExternalProvider;
            }
            var fieldSettings = settingsRepository.GetSettings().FieldSettings;
            if (!fieldSettings.ExcludedPageTypeIds.All(id => id != item.TemplateId.GetIntId()) ||
                !fieldSettings.ExcludedBlockTypeIds.All(id => id != item.TemplateId.GetIntId()))
            {
                return CmsValidationErrorCode.ExcludedPage;
            }

            return CmsValidationErrorCode.Ok;
        }

        /// <summary>
        /// A plain field passes when its integer ID is absent from the excluded field list; a
        /// metadata field passes when no excluded metadata ID equals it.
        /// </summary>
        public bool IsFieldValid(Item item, FieldMetadata field)
        {
            var fieldSettings = settingsRepository.GetSettings().FieldSettings;
            
            if (!(field.Id is MetadataPropertyId metadataPropertyId))
            {
                return fieldSettings.ExcludedFieldIds.All(id => id != field.Id.GetIntId());
            }

            return !IsExcluded(metadataPropertyId, fieldSettings);
        }

        private static bool IsExcluded(MetadataPropertyId metadataPropertyId, FieldSettings fieldSettings)
        {
            return fieldSettings.ExcludedMetadataPropertyIds.Any(metadataPropertyId.Equals);
        }
    }
}
