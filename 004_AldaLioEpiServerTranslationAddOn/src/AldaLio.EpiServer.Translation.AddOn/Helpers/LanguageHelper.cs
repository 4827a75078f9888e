using System.Collections.Generic;
using System.Globalization;
using System.Linq;

using EPiServer.DataAbstraction;
using EPiServer.ServiceLocation;

using AldaLio.EpiServer.Translation.AddOn.Repository;
using AldaLio.EpiServer.Translation.AddOn.Settings;

namespace AldaLio.EpiServer.Translation.AddOn.Helpers
{
    /// <summary>
    /// Helper methods for getting language related content.
    /// </summary>
    public static class LanguageHelper
    {
        /// <summary>
        /// Get icon path for a language.
        /// </summary>
        public static string GetIconPathForLang(string lang)
        {
            var iconPath = string.Empty;
            var languageBranch = ServiceLocator.Current.GetInstance<ILanguageBranchRepository>().ListAll().FirstOrDefault(x => x.LanguageID == lang);
            if (languageBranch != null)
            {
                iconPath = languageBranch.ResolvedIconPath;
            }

            return iconPath;
        }

        /// <summary>
        /// Get enabled languages.
        /// </summary>
        public static IList<LanguageBranch> GetEnabledLanguages()
        {
            return ServiceLocator.Current.GetInstance<ILanguageBranchRepository>().ListEnabled();
        }
        
        /// <summary>
        /// Gets the culture mapping for a cms culture name.
        /// </summary>
        /// <param name="cmsCultureName">Culture name to convert from.</param>
        /// <returns>Culture mapping that was found, otherwise null.</returns>
        public static CultureMapping GetCultureMappingBySourceName(string cmsCultureName)
        {
            // Read from settings via repository
            var settingsRepo = new EpiSettingsRepository();
            var cultureMappings = settingsRepo.GetSettings().CultureMappings;
            if (cultureMappings == null)
            {
                return null;
            }

            return cultureMappings.FirstOrDefault(cultureMapping => cultureMapping.CmsLanguage.Name == cmsCultureName);
        }

        /// <summary>
        /// Gets the cms language for an cynevex culture.
        /// </summary>
        /// <param name="culture">Culture to convert from.</param>
        /// <returns>Cms language that was found, otherwise null.</returns>
        public static CultureMapping GetCmsLanguageByCynevexCulture(CultureInfo culture)
        {
            // Read from settings via repository
            var settingsRepo = new EpiSettingsRepository();
            var cultureMappings = settingsRepo.GetSettings().CultureMappings;
            if (cultureMappings == null)
            {
                return null;
            }

            return cultureMappings.FirstOrDefault(cultureMapping => Equals(cultureMapping.CynevexLanguage, culture));
        }

        /// <summary>
        /// Gets the displayname for a culture name
        /// </summary>
        /// <param name="cultureName">The culture name to look up</param>
        /// <returns>The displayname if found, otherwise the culture name.</returns>
        public static string GetLanguageDisplayName(string cultureName)
        {
            var languageBranch = Load(cultureName);

            return languageBranch?.Name ??
                    Load(GetCmsLanguageByCynevexCulture(new CultureInfo(cultureName))?.CmsLanguage.Name)?.Name ??
                    cultureName;
        }

        /// <summary>
        /// Load the specified language branch via the language branch repository
        /// </summary>
        public static LanguageBranch Load(string cultureName)
        {
            var repo = ServiceLocator.Current.GetInstance<ILanguageBranchRepository>();
            return repo.Load(cultureName);
        }
    }
}
