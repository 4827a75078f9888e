/*
 * Serializable form of the property exclusion settings: page type property ids, block type ids and
 * metadata properties. It converts to and from EpiserverFieldSettings.
 */
using System.Linq;
using AldaLio.Connectors.EpiServer.Settings;

namespace AldaLio.Connectors.EpiServer.Repository.Entities.Settings
{
    public class PropertySettingsDto
    {
        /// <summary>
        /// Each array defaults to empty, so a new DTO means "exclude nothing" rather than null.
        /// </summary>
        public int[] ExcludedPageTypePropertyIds { get; set; } = new int[0];
        public int[] ExcludedBlockTypeIds { get; set; } = new int[0];
        public ExcludedMetadataPropertyDto[] ExcludedMetadataProperties { get; set; } = new ExcludedMetadataPropertyDto[0];

        public EpiserverFieldSettings ToFieldSettings()
        {
            // The id arrays are handed over as they are, while the metadata entries are converted
            // lazily.
            return new EpiserverFieldSettings(
                ExcludedPageTypePropertyIds,
                ExcludedBlockTypeIds,
                ExcludedMetadataProperties.Select(dto => dto.ToExcludedMetadataField()));
        }

        public static PropertySettingsDto FromFieldSettings(EpiserverFieldSettings fieldSettings)
        {
            return new PropertySettingsDto
            {
                ExcludedPageTypePropertyIds = fieldSettings.ExcludedPageTypePropertyIds.ToArray(),
                ExcludedBlockTypeIds = fieldSettings.ExcludedBlockTypeIds.ToArray(),
                ExcludedMetadataProperties = fieldSettings.ExcludedMetadataProperties.Select(ExcludedMetadataPropertyDto.FromExcludedMetadata).ToArray()
            };
        }
    }
}
