/*
 * Decides whether an item and its fields may pass through the connector, using exclusion lists
 * from the stored settings. Validate rejects external-provider content before loading any
 * settings, then checks the template id against the excluded page and block type ids. IsFieldValid
 * matches composite metadata ids by value and other field ids by integer.
 */
using System.Linq;
using AldaLio.Connectors.Core;
using AldaLio.Connectors.EpiServer.Extensions;
using AldaLio.Connectors.EpiServer.Settings;

namespace AldaLio.Connectors.EpiServer
{
    public class EpiValidator : IValidator
    {
        /// <summary>
        /// Settings are reloaded from the store on every Validate and IsFieldValid call, so saved
        /// changes apply without recreating the validator.
        /// </summary>
        private readonly EpiConnectorSettingsRepository settingsRepository = new EpiConnectorSettingsRepository();

        public CmsValidationErrorCode Validate(IItem item)
        {
            if (item.Id.ToContentReference().IsExternalProvider)
            {
                return CmsValidationErrorCode.ExternalIdProvider;
            }

            var fieldSettings = ((EpiserverConnectorSettings)settingsRepository.GetConnectorSettings()).FieldSettings;
            // Example: with excluded page types {5, 7} and template id 7, All returns false and
            // the item is reported as not supported.
            var isPageTypeValid = fieldSettings.ExcludedPageTypeIds.All(id => id != item.TemplateId.GetIntId());
            var isBlockTypeValid = fieldSettings.ExcludedBlockTypeIds.All(id => id != item.TemplateId.GetIntId());
            if (!isPageTypeValid || !isBlockTypeValid)
            {
                return CmsValidationErrorCode.NotSupportedItemType;
            }

            return CmsValidationErrorCode.None;
        }
        
        public bool IsFieldValid(IItem item, FieldMetadata field)
        {
            var fieldSettings = ((EpiserverConnectorSettings)settingsRepository.GetConnectorSettings()).FieldSettings;
            var metadataPropertyId = field.Id as MetadataPropertyId;
            if (metadataPropertyId != null)
            {
                return !IsExcluded(metadataPropertyId, fieldSettings);
            }

            return fieldSettings.ExcludedFieldIds.All(id => id != field.Id.GetIntId());
        }

        private static bool IsExcluded(MetadataPropertyId metadataPropertyId, EpiserverFieldSettings fieldSettings)
        {
            return fieldSettings.ExcludedMetadataPropertyIds.Any(metadataPropertyId.Equals);
        }
    }
}
