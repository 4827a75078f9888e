/*
 * Decides whether an Episerver property is sent for translation, based on the exclusions in the
 * connector's field settings. The settings are read once in the constructor, so an existing
 * instance does not see later changes.
 */
using System.Linq;
using EPiServer.Core;
using AldaLio.Connectors.Core;
using AldaLio.Connectors.Core.Settings;
using AldaLio.Connectors.EpiServer.Settings;

namespace AldaLio.Connectors.EpiServer
{
    internal class EpiserverFieldValidator : IFieldValidator<PropertyData>
    {
        private readonly EpiserverConnectorSettings settings;

        public EpiserverFieldValidator(IConnectorSettingsRepository settingsRepository)
        {
            settings = (EpiserverConnectorSettings) settingsRepository.GetConnectorSettings();
        }

        public bool IsFieldValid(PropertyData field)
        {
            var fieldSettings = settings.FieldSettings;
            if (!field.IsMetaData)
            {
                // A non-metadata field is checked by its property definition id against both the
                // excluded page-type property ids and the excluded block-type ids. A match in
                // either list rejects the field.
                return fieldSettings.ExcludedPageTypePropertyIds.All(id => id != field.PropertyDefinitionID) && fieldSettings.ExcludedBlockTypeIds.All(id => id != field.PropertyDefinitionID);
            }

            return !IsExcludedMetadata(field, fieldSettings);
        }

        private static bool IsExcludedMetadata(PropertyData field, EpiserverFieldSettings fieldSettings)
        {
            var pageType = field.Parent.SingleOrDefault(p => p is PropertyPageType);
            if (pageType != null)
            {
                // Metadata is excluded only when a settings entry matches both the parent page
                // type id and the property name.
                return fieldSettings.ExcludedMetadataProperties.Any(m => m.PageTypeId == ((PropertyPageType) pageType).PageTypeID && m.Name.Equals(field.Name));
            }
            
            ConnectorContext.Log.Warning($"No parent page for metadata property \"{field.Name}\" could be found. The property will not be included in translation.");
            // Without a parent page type the metadata cannot be matched to any setting, so it is
            // treated as excluded.
            return true;
        }
    }
}
