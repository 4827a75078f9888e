/*
 * API-side settings shapes. The connector DTO extends SettingsDto with translation field
 * exclusions and the projects flag. The translation DTO carries every exclusion as a string.
 */
using AldaLio.Connectors.Core.Services.Settings;
using AldaLio.Connectors.Core.Settings;
using System.Collections.Generic;
using System.Linq;
using CynevexItemMapping = AldaLio.Connectors.Core.Services.Settings.CynevexItemMapping;
using LanguageMapping = AldaLio.Connectors.Core.Services.Settings.LanguageMapping;

namespace AldaLio.Connectors.EpiServer.Settings.Api
{
    public class EpiserverConnectorSettingsDto : SettingsDto
    {
        public EpiserverConnectorSettingsDto(GeneralSettingDto generalSettings, LanguageMapping[] languageMappings, CynevexItemMapping[] terminologyMappings, CynevexItemMapping[] workAreaMappings, CynevexItemMapping[] serviceMappings, CynevexItemMapping[] invoicingAccountMappings, EpiserverTranslationSettingsDto translationSettings, bool enableEpiserverProjects)
            : base(generalSettings, languageMappings, terminologyMappings, workAreaMappings, serviceMappings, invoicingAccountMappings)
        {
            TranslationSettings = translationSettings;
            EnableEpiserverProjects = enableEpiserverProjects;
        }

        public EpiserverTranslationSettingsDto TranslationSettings { get; }

        public bool EnableEpiserverProjects { get; }
    }

    public class EpiserverTranslationSettingsDto
    {
        /// <summary>
        /// Mixes plain numeric property ids with "pageTypeId@name" metadata entries.
        /// EpiserverSettingsMapper tells them apart by whether the string parses as an int.
        /// </summary>
        public string[] ExcludedPageTypePropertyIds { get; }
        public string[] ExcludedBlockTypeIds { get; }

        public EpiserverTranslationSettingsDto(IEnumerable<string> excludedPageTypePropertyIds, IEnumerable<int> excludedBlockTypeIds)
        {
            ExcludedPageTypePropertyIds = excludedPageTypePropertyIds.EmptyIfNull().ToArray();
            // Block type ids are turned into strings so both exclusion lists share one form; for
            // example, 12 becomes "12".
            ExcludedBlockTypeIds = excludedBlockTypeIds.EmptyIfNull().Select(id => id.ToString()).ToArray();
        }
    }
}
