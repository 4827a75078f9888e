/*
 * Looks up the Episerver language branch for a culture and returns the branch name. It returns
 * "Unknown" when no culture is given or when the repository returns no branch.
 */
using System.Globalization;
using EPiServer.DataAbstraction;
using EPiServer.ServiceLocation;
using AldaLio.Connectors.Core.Services.Projects;

namespace AldaLio.Connectors.EpiServer.Initialization.Api
{
    internal class EpiserverLanguageDisplayNameResolver : ILanguageDisplayNameResolver
    {
        public string ResolveDisplayName(CultureInfo cmsLanguage = null)
        {
            var branch = LoadLanguageBranch(cmsLanguage);
            return branch?.Name ?? "Unknown";
        }

        private LanguageBranch LoadLanguageBranch(CultureInfo cmsLanguage)
        {
            // A null culture skips the repository lookup entirely and ends as "Unknown" in
            // ResolveDisplayName.
            if (cmsLanguage == null) return null;

            var branchRepository = ServiceLocator.Current.GetInstance<ILanguageBranchRepository>();
            return branchRepository.Load(cmsLanguage);
        }
    }
}
