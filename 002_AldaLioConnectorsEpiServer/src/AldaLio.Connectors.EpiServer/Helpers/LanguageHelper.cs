/*
 * Static lookups over Episerver language branches and the connector's language mappings, used to
 * resolve icons, enabled languages and display names. Display-name resolution chains the branch
 * lookup with the reverse Cynevex-to-CMS mapping.
 */
namespace AldaLio.Connectors.EpiServer.Helpers
{
    using System;
    using System.Collections.Generic;
    using System.Linq;

    using EPiServer;
    using EPiServer.DataAbstraction;
    using EPiServer.ServiceLocation;

    using AldaLio.Connectors.Core.Settings;
    using AldaLio.Connectors.EpiServer.Repository;
    using AldaLio.Connectors.EpiServer.Settings;

    public static class LanguageHelper
    {
        /// <summary>
        /// Returns an empty string, not null, when no branch has a matching LanguageID.
        /// </summary>
        public static string GetIconPathForLang(string lang)
        {
            string iconPath = string.Empty;
            LanguageBranch cLang =
                ServiceLocator.Current.GetInstance<ILanguageBranchRepository>().ListAll().FirstOrDefault(
                    x => x.LanguageID == lang);
            if (cLang != null)
            {
                iconPath = cLang.ResolvedIconPath;
            }

            return iconPath;
        }

        public static IList<LanguageBranch> GetEnabledLanguages()
        {
            return ServiceLocator.Current.GetInstance<ILanguageBranchRepository>().ListEnabled();
        }

        /// <summary>
        /// Matches on the CMS culture name and returns the first hit; null when the settings hold
        /// no mapping list or nothing matches.
        /// </summary>
        public static ILanguageMapping GetCultureMappingBySourceName(
            IConnectorSettingsRepository settingsRepository,
            string cmsCultureName)
        {
            List<ILanguageMapping> languageMappings = settingsRepository.GetConnectorSettings().LanguageMappings;
            if (languageMappings == null)
            {
                return null;
            }

            return languageMappings.FirstOrDefault(cultureMapping => cultureMapping.CmsLanguage.Name == cmsCultureName);
        }

        /// <summary>
        /// Reads settings from a newly created repository, not a passed one; Object.Equals compares
        /// the stored Cynevex culture with the argument, so a null stored culture matches only a
        /// null argument.
        /// </summary>
        public static ILanguageMapping GetCmsLanguageByCynevexCulture(System.Globalization.CultureInfo culture)
        {
            List<ILanguageMapping> languageMappings = ConnectorSettingsRepositoryFactory.Create().GetConnectorSettings().LanguageMappings;
            if (languageMappings == null)
            {
                return null;
            }

            return languageMappings.FirstOrDefault(cultureMapping => Object.Equals(cultureMapping.CynevexLanguage, culture));
        }

        public static LanguageBranch Load(string cultureName)
        {
            var repository = ServiceLocator.Current.GetInstance<ILanguageBranchRepository>();

            return repository.Load(cultureName);
        }

        public static string GetLanguageDisplayName(string cultureName)
        {
            string displayName = "Unknown";
            if (cultureName != null)
            {
                // Tries the name as a CMS branch first, then reads it as a Cynevex culture, maps
                // it to a CMS language and loads that branch, and finally falls back to the input
                // name itself; a null input gives "Unknown". The CultureInfo is built only when
                // the first lookup yields null.
                displayName = Load(cultureName)?.Name ?? 
                    Load(GetCmsLanguageByCynevexCulture(new System.Globalization.CultureInfo(cultureName))?.CmsLanguage.Name)?.Name ?? 
                    cultureName;
            }

            return displayName;
        }
    }
}
