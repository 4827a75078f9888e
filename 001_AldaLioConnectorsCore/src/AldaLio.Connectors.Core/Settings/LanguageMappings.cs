/*
 * List of language mappings with lookups by culture name, plus an extension that turns a missing
 * CMS mapping into an exception.
 */
using System.Collections.Generic;
using System.Linq;
using AldaLio.Connectors.Core.Exceptions;

namespace AldaLio.Connectors.Core.Settings
{
    public static class LanguageMappingsExtentions
    {
        public static ILanguageMapping GetByCmsLanguageName(this LanguageMappings languageMappings, string languageName)
        {
            var mapping = languageMappings.GetByCmsLanguageNameOrDefault(languageName);
            // Taken only when no mapping's CmsLanguage.Name equals the given name.
            if (mapping == null)
                throw new CultureMappingNotFoundException(new System.Globalization.CultureInfo(languageName));
            return mapping;
        }
    }

    public class LanguageMappings : List<ILanguageMapping>
    {
        public LanguageMappings() { }
        public LanguageMappings(IEnumerable<ILanguageMapping> mappings) : base(mappings) { }

        public IEnumerable<ILanguageMapping> GetMappingsByLwLanguageName(string languageName)
        {
            // Lazy: the filter runs each time the result is enumerated, so it sees mappings added
            // later; names compare with ordinal string equality, so "en-US" does not match
            // "en-us".
            return this.Where(x => x.CynevexLanguage.Name == languageName);
        }

        public ILanguageMapping GetByCmsLanguageNameOrDefault(string languageName)
        {
            // Returns the first match in list order, or null when none matches.
            return this.FirstOrDefault(languageMapping => languageMapping.CmsLanguage.Name == languageName);
        }
    }
}
