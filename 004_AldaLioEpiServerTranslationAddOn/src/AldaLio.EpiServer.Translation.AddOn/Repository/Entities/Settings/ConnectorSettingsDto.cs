/*
 * Gathers all the settings DTOs into one document that ConnectorSettingsEntity stores as JSON,
 * converting each part through its own DTO in both directions. Some names differ from the domain
 * ones: PropertySettings holds FieldSettings, and ExcludedPropertyIds holds ExcludedFieldIds.
 */
using System.Linq;

namespace AldaLio.EpiServer.Translation.AddOn.Repository.Entities.Settings {
    public class ConnectorSettingsDto {
        public ConnectionSettingsDto ConnectionSettings { get; set; }
        public GlobalSettingsDto GlobalSettings { get; set; }
        public CultureMappingDto[] CultureMappings { get; set; }
        /// <summary>
        /// These four arrays share one type and are told apart only by the property they sit in.
        /// Swapping two of them on either side mixes the lists without any error.
        /// </summary>
        public CynevexItemMappingDto[] TerminologyMappings { get; set; }
        public CynevexItemMappingDto[] WorkAreaMappings { get; set; }
        public CynevexItemMappingDto[] ProductMappings { get; set; }
        public CynevexItemMappingDto[] InvoicingAccountMappings { get; set; }
        public PropertySettingsDto PropertySettings { get; set; }


        /// <summary>
        /// Every array must be non-null, or Select throws ArgumentNullException here. The mapping
        /// sequences are lazy, so their element conversions, and any culture-name errors, run only
        /// when ConnectorSettings enumerates them.
        /// </summary>
        public AddOn.Settings.ConnectorSettings ToConnectorSettings() {
            return new AddOn.Settings.ConnectorSettings(ConnectionSettings.ToConnectionSettings(),
                GlobalSettings.ToGlobalSettings(),
                CultureMappings.Select(m => m.ToCultureMapping()),
                TerminologyMappings.Select(m => m.ToCynevexItemMapping()),
                WorkAreaMappings.Select(m => m.ToCynevexItemMapping()),
                ProductMappings.Select(m => m.ToCynevexItemMapping()),
                InvoicingAccountMappings.Select(m => m.ToCynevexItemMapping()),
                PropertySettings.ToFieldSettings());
        }

        /// <summary>
        /// ToArray materializes every list, so the DTO holds fixed arrays that serialize in full.
        /// </summary>
        public static ConnectorSettingsDto FromConnectorSettings(AddOn.Settings.ConnectorSettings settings) {
            return new ConnectorSettingsDto {
                ConnectionSettings = ConnectionSettingsDto.FromConnectionSettings(settings.ConnectionSettings),
                GlobalSettings = GlobalSettingsDto.FromGlobalSettings(settings.GlobalSettings),
                CultureMappings = settings.CultureMappings.Select(CultureMappingDto.FromCultureMapping).ToArray(),
                TerminologyMappings =
                    settings.TerminologyMappings.Select(CynevexItemMappingDto.FromCynevexItemMapping).ToArray(),
                WorkAreaMappings = settings.WorkAreaMappings.Select(CynevexItemMappingDto.FromCynevexItemMapping).ToArray(),
                ProductMappings = settings.ProductMappings.Select(CynevexItemMappingDto.FromCynevexItemMapping).ToArray(),
                InvoicingAccountMappings =
                    settings.InvoicingAccountMappings.Select(CynevexItemMappingDto.FromCynevexItemMapping).ToArray(),
                PropertySettings = PropertySettingsDto.FromFieldSettings(settings.FieldSettings)
            };
        }
    }
}
