/*
 * Turns the CMS's target-language names into the language mappings held in the connector settings,
 * as one part of the partial mapper class.
 */
namespace AldaLio.Connectors.Core.Services.Projects {
    using System.Collections.Generic;
    using System.Globalization;
    using System.Linq;
    using Core.Settings;
    using Services.Settings;

    public partial class CheckoutMetadataMapper {
        private List<ILanguageMapping> MapTargetLanguages(string[] cmsTargetLanguages) {
            var languageMappings = this.connectorSettingsRepository.GetConnectorSettings().LanguageMappings;
            // Each name is parsed with new CultureInfo, names without a mapping are dropped, and a
            // null array becomes an empty list through the trailing ??. For example, ["de-DE",
            // "fr-FR"] with only de-DE mapped gives a list of one mapping.
            return cmsTargetLanguages
                ?.Select(language => new CmsLanguage(new CultureInfo(language)))
                .Select(cmsLanguage => languageMappings.GetByCmsLanguageNameOrDefault(cmsLanguage.Language))
                .Where(languageMapping => languageMapping != null)
                .ToList() ?? new List<ILanguageMapping>();
        }
    }
}
