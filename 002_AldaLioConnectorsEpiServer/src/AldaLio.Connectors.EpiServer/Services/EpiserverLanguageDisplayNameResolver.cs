/*
 * Turns a CMS culture into a display name by loading the matching Episerver language branch and
 * using its name. When there is no culture, or no branch is found, it returns the text "Unknown".
 */
using System.Globalization;
using EPiServer.DataAbstraction;
using AldaLio.Connectors.Core.Services.Projects;

namespace AldaLio.Connectors.EpiServer.Services
{
    internal class EpiserverLanguageDisplayNameResolver : ILanguageDisplayNameResolver
    {
        private readonly ILanguageBranchRepository languageBranchRepository;

        public EpiserverLanguageDisplayNameResolver(ILanguageBranchRepository languageBranchRepository)
        {
            this.languageBranchRepository = languageBranchRepository;
        }

        public string ResolveDisplayName(CultureInfo cmsLanguage)
        {
            // A null culture and a missing branch both fall through to "Unknown", so callers
            // always get a non-null string.
            return LoadLanguageBranch(cmsLanguage)?.Name ?? "Unknown";
        }

        private LanguageBranch LoadLanguageBranch(CultureInfo cmsLanguage)
        {
            if (cmsLanguage == null)
            {
                return null;
            }

            return languageBranchRepository.Load(cmsLanguage);
        }
    }
}
