/*
 * Connector settings are stored as a single JSON row in store "AldaLio.ConnectorSettings". The DTO
 * holds the connection key, the language mappings, four lists of Cynevex item mappings, the
 * property exclusions and the projects flag. ToConnectorSettings rebuilds
 * EpiserverConnectorSettings from the DTO, taking the endpoint configuration and the enabled CMS
 * languages from the caller. It drops any language mapping whose CMS language is not enabled.
 * FromConnectorSettings copies every list back into arrays.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using EPiServer.Data;
using EPiServer.Data.Dynamic;
using AldaLio.Connectors.Core.Configuration;
using AldaLio.Connectors.Core.Settings;
using AldaLio.Connectors.EpiServer.Settings;

namespace AldaLio.Connectors.EpiServer.Repository.Entities.Settings
{
    /// <summary>
    /// This entity has no columns of its own; everything lives in the JSON.
    /// </summary>
    [EPiServerDataStore(AutomaticallyCreateStore = true, AutomaticallyRemapStore = true, StoreName = "AldaLio.ConnectorSettings")]
    public class ConnectorSettingsEntity : JsonEntity<ConnectorSettingsDto>
    {
    }

    public class ConnectorSettingsDto
    {
        public ConnectionSettingsDto ConnectionSettings { get; set; }
        public CultureMappingDto[] CultureMappings { get; set; }
        public CynevexItemMappingDto[] TerminologyMappings { get; set; }
        public CynevexItemMappingDto[] WorkAreaMappings { get; set; }
        /// <summary>
        /// Holds the settings' ServiceMappings, as FromConnectorSettings shows.
        /// </summary>
        public CynevexItemMappingDto[] ProductMappings { get; set; }
        public CynevexItemMappingDto[] InvoicingAccountMappings { get; set; }
        public PropertySettingsDto PropertySettings { get; set; }
        public bool EnableEpiserverProjects { get; set; }

        /// <summary>
        /// Every collection and nested DTO starts empty rather than null, so a DTO created here
        /// converts without null checks.
        /// </summary>
        public ConnectorSettingsDto()
        {
            ConnectionSettings = new ConnectionSettingsDto();
            CultureMappings = new CultureMappingDto[0];
            TerminologyMappings = new CynevexItemMappingDto[0];
            WorkAreaMappings = new CynevexItemMappingDto[0];
            ProductMappings = new CynevexItemMappingDto[0];
            InvoicingAccountMappings = new CynevexItemMappingDto[0];
            PropertySettings = new PropertySettingsDto();
        }

        public ConnectorSettings ToConnectorSettings(IEndpointConfiguration configuration, IReadOnlyCollection<CultureInfo> enabledLanguages)
        {
            // The mappings are passed as deferred LINQ sequences, so conversion and filtering run
            // when the sequences are enumerated.
            return new EpiserverConnectorSettings(
                ConnectionSettings.ToConnectionSettings(configuration),
                CultureMappings.Select(m => m.ToCultureMapping()).Where(IsIncludedIn(enabledLanguages)),
                TerminologyMappings.Select(m => m.ToCynevexItemMapping()),
                WorkAreaMappings.Select(m => m.ToCynevexItemMapping()),
                ProductMappings.Select(m => m.ToCynevexItemMapping()),
                InvoicingAccountMappings.Select(m => m.ToCynevexItemMapping()),
                PropertySettings.ToFieldSettings(),
                EnableEpiserverProjects
            );
        }

        private static Func<ILanguageMapping, bool> IsIncludedIn(IReadOnlyCollection<CultureInfo> enabledLanguages)
        {
            // CultureInfo equality compares cultures by name, so an enabled "en-US" does not match
            // a mapping whose CMS language is "en".
            return cm => enabledLanguages.Any(enabledLanguage => enabledLanguage.Equals(cm.CmsLanguage));
        }

        public static ConnectorSettingsDto FromConnectorSettings(EpiserverConnectorSettings settings)
        {
            return new ConnectorSettingsDto
            {
                ConnectionSettings = ConnectionSettingsDto.FromConnectionSettings(settings.ConnectionSettings),
                CultureMappings = settings.LanguageMappings.Select(CultureMappingDto.FromCultureMapping).ToArray(),
                TerminologyMappings = settings.TerminologyMappings.Select(CynevexItemMappingDto.FromCynevexItemMapping).ToArray(),
                WorkAreaMappings = settings.WorkAreaMappings.Select(CynevexItemMappingDto.FromCynevexItemMapping).ToArray(),
                ProductMappings = settings.ServiceMappings.Select(CynevexItemMappingDto.FromCynevexItemMapping).ToArray(),
                InvoicingAccountMappings = settings.InvoicingAccountMappings.Select(CynevexItemMappingDto.FromCynevexItemMapping).ToArray(),
                PropertySettings = PropertySettingsDto.FromFieldSettings(settings.FieldSettings),
                EnableEpiserverProjects = settings.EnableEpiserverProjects
            };
        }
    }
}
