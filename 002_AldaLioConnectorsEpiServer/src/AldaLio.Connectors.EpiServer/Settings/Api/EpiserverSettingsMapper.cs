/*
 * Converts between EpiserverConnectorSettings and its DTO in both directions. On the way out,
 * property exclusions become strings and are merged into one list: numeric property ids as their
 * digits and metadata properties as "pageTypeId@name". On the way in, ToFieldSettings splits that
 * list back apart by trying an int parse on each entry. Each direction starts with a cast, so it
 * expects the Episerver subtype and throws InvalidCastException for any other SettingsDto or
 * IConnectorSettings.
 */
using AldaLio.Connectors.Core.Services.Settings;
using AldaLio.Connectors.Core.Settings;
using System;
using System.Collections.Generic;
using System.Linq;

namespace AldaLio.Connectors.EpiServer.Settings.Api
{
    public class EpiserverSettingsMapper : SettingsMapper
    {
        public override SettingsDto FromConnectorSettings(IConnectorSettings connectorSettings)
        {
            var episerverSettings = (EpiserverConnectorSettings)connectorSettings;
            return new EpiserverConnectorSettingsDto(new GeneralSettingDto(episerverSettings.ConnectionSettings.Key),
                episerverSettings.LanguageMappings.Select(ToApiLanguageMapping).ToArray(),
                episerverSettings.TerminologyMappings.Select(ToApiCynevexItemMapping).ToArray(),
                episerverSettings.WorkAreaMappings.Select(ToApiCynevexItemMapping).ToArray(),
                episerverSettings.ServiceMappings.Select(ToApiCynevexItemMapping).ToArray(),
                episerverSettings.InvoicingAccountMappings.Select(ToApiCynevexItemMapping).ToArray(),
                ToTranslationSettingsDto(episerverSettings.FieldSettings),
                episerverSettings.EnableEpiserverProjects);
        }

        private static EpiserverTranslationSettingsDto ToTranslationSettingsDto(EpiserverFieldSettings fieldSettings)
        {
            // Example: property id 7 yields "7", and a metadata property with PageTypeId 3 and
            // Name "Title" yields "3@Title"; both end up in the same list.
            var pageTypeExcludedPropertyIds = fieldSettings.ExcludedPageTypePropertyIds.Select(id => id.ToString());
            var contentTypeExcludedPropertyIds = fieldSettings.ExcludedMetadataProperties.Select(ExcludedMetadataPropertyDto.FromExcludedMetadata);

            var allPropertiesExcluded = pageTypeExcludedPropertyIds.Concat(contentTypeExcludedPropertyIds);
            return new EpiserverTranslationSettingsDto(allPropertiesExcluded, fieldSettings.ExcludedBlockTypeIds);
        }

        public override IConnectorSettings ToConnectorSettings(SettingsDto settingsDto)
        {
            var episerverSettingsDto = (EpiserverConnectorSettingsDto)settingsDto;
            return new EpiserverConnectorSettings(ToConnectionSettings(episerverSettingsDto.GeneralSettings),
                episerverSettingsDto.LanguageMappings.Select(ToLanguageMapping),
                episerverSettingsDto.TerminologyMappings.Select(ToCynevexItemMapping),
                episerverSettingsDto.WorkAreaMappings.Select(ToCynevexItemMapping),
                episerverSettingsDto.ServiceMappings.Select(ToCynevexItemMapping),
                episerverSettingsDto.InvoicingAccountMappings.Select(ToCynevexItemMapping),
                ToFieldSettings(episerverSettingsDto.TranslationSettings),
                episerverSettingsDto.EnableEpiserverProjects);
        }

        private static EpiserverFieldSettings ToFieldSettings(EpiserverTranslationSettingsDto translationSettingsDto)
        {
            var excludedPropertyIds = new List<int>();
            var excludedContentTypeProperties = new List<EpiserverContentTypeMetadataProperty>();

            foreach (string fieldIdentifier in translationSettingsDto.ExcludedPageTypePropertyIds)
            {
                // An entry such as "7" parses and becomes a property id. An entry such as
                // "3@Title" fails the parse and is rebuilt as a metadata property.
                bool isPageTypeProperty = int.TryParse(fieldIdentifier, out var id);
                if (isPageTypeProperty)
                {
                    excludedPropertyIds.Add(id);
                    continue;
                }

                var excludedContentTypeProperty = new ExcludedMetadataPropertyDto { ExcludedMetadataProperty = fieldIdentifier };
                excludedContentTypeProperties.Add(excludedContentTypeProperty.ToExcludedMetadataField());
            }
            // Block type ids are read with int.Parse, so a non-numeric entry throws
            // FormatException here.
            return new EpiserverFieldSettings(excludedPropertyIds, translationSettingsDto.ExcludedBlockTypeIds.Select(int.Parse), excludedContentTypeProperties);
        }
    }

    /// <summary>
    /// Holds the string form of one excluded metadata property and converts between it and
    /// EpiserverContentTypeMetadataProperty.
    /// </summary>
    internal class ExcludedMetadataPropertyDto
    {
        public string ExcludedMetadataProperty { get; set; }

        public static string FromExcludedMetadata(EpiserverContentTypeMetadataProperty metadataField)
        {
            return $"{metadataField.PageTypeId}@{metadataField.Name}";
        }

        public EpiserverContentTypeMetadataProperty ToExcludedMetadataField()
        {
            // The text before the first '@' is parsed as the page type id, and the text after the
            // last '@' becomes the name. Entries reach here only after failing int.TryParse, so an
            // entry without '@' makes int.Parse throw FormatException.
            var parts = ExcludedMetadataProperty.Split('@').ToList();
            return new EpiserverContentTypeMetadataProperty(int.Parse(parts[0]), parts.Last());
        }
    }
}
