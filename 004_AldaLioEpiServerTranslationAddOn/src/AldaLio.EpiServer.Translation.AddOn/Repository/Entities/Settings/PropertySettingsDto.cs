/*
 * Converts the field settings, which list the page types, block types, properties and metadata
 * properties to exclude, into arrays for storage and back.
 */
using System.Linq;
using AldaLio.EpiServer.Translation.AddOn.Settings;

namespace AldaLio.EpiServer.Translation.AddOn.Repository.Entities.Settings {
    public class PropertySettingsDto {
        public int[] ExcludedPageTypeIds { get; set; }
        public int[] ExcludedBlockTypeIds { get; set; }
        public int[] ExcludedPropertyIds { get; set; }
        public MetadataPropertyIdDto[] ExcludedMetadataPropertyIds { get; set; }

        /// <summary>
        /// The three int arrays are handed over as they are, while metadata ids go through a lazy
        /// Select. A null ExcludedMetadataPropertyIds throws ArgumentNullException here.
        /// </summary>
        public FieldSettings ToFieldSettings() {
            return new FieldSettings(ExcludedPageTypeIds,
                ExcludedBlockTypeIds,
                ExcludedPropertyIds,
                ExcludedMetadataPropertyIds.Select(id => id.ToMetadataPropertyId()));
        }

        public static PropertySettingsDto FromFieldSettings(FieldSettings fieldSettings) {
            return new PropertySettingsDto {
                ExcludedPageTypeIds = fieldSettings.ExcludedPageTypeIds.ToArray(),
                ExcludedBlockTypeIds = fieldSettings.ExcludedBlockTypeIds.ToArray(),
                ExcludedPropertyIds = fieldSettings.ExcludedFieldIds.ToArray(),
                ExcludedMetadataPropertyIds = 
                    fieldSettings.ExcludedMetadataPropertyIds.Select(MetadataPropertyIdDto.FromMetadataPropertyId).ToArray()
            };
        }
    }
}
