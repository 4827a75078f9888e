/*
 * Wraps the EPiServer language branch repository to load branches, look up a branch's icon path
 * and list the cultures of enabled branches.
 */
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using EPiServer.DataAbstraction;
using AldaLio.Connectors.Core.Repository;

namespace AldaLio.Connectors.EpiServer
{
    public class EpiserverLanguageRepository : ILanguageRepository
    {
        private readonly ILanguageBranchRepository languageBranchRepository;

        public EpiserverLanguageRepository(ILanguageBranchRepository languageBranchRepository)
        {
            this.languageBranchRepository = languageBranchRepository;
        }

        public LanguageBranch Load(string cultureName)
            => this.languageBranchRepository.Load(cultureName);

        public string GetIconPathFor(string lang)
        {
            var result = string.Empty;
            // Searches all branches, enabled or not, with an exact case-sensitive match on
            // LanguageID. No match gives an empty string.
            var languageBranch = this.languageBranchRepository.ListAll().FirstOrDefault(x => x.LanguageID == lang);
            if (languageBranch != null)
            {
                result = languageBranch.ResolvedIconPath;
            }

            return result;
        }

        public IReadOnlyCollection<CultureInfo> GetCmsLanguages()
            => this.languageBranchRepository.ListEnabled().Select(l => l.Culture).ToArray();
    }
}
