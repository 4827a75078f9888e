/*
 * Recomputes the CmsLanguage of every assignment's source and target language mapping from the
 * culture mappings in the settings JSON. For each mapping it takes the CynevexLanguage, finds the
 * first configured culture mapping with the same CynevexLanguage by ordinal comparison, and copies
 * that entry's CmsLanguage. The project JSON is then reserialized and returned.
 */
using System;
using System.Linq;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace AldaLio.Connectors.EpiServer.Initialization.Migration.VersionMigrations.V3_3_7
{
    public static class LanguageRemapper
    {
        private const string CmsLanguageKey = "CmsLanguage";
        private const string CynevexLanguageKey = "CynevexLanguage";
        
        public static string RemapLanguages(string projectJson, string settingsJson)
        {
            var projectObject = JObject.Parse(projectJson);
            var settingsObject = JObject.Parse(settingsJson);
            var cultureMappings = (JArray) settingsObject["CultureMappings"];

            foreach (var assignment in (JArray)projectObject["Assignments"])
            {
                var sourceLanguageMapping = assignment["SourceLanguageMapping"];
                var targetLanguageMapping = assignment["TargetLanguageMapping"];
                
                RemapMapping(sourceLanguageMapping, cultureMappings);
                RemapMapping(targetLanguageMapping, cultureMappings);
            }   
            
            return JsonConvert.SerializeObject(projectObject);
        }

        private static void RemapMapping(JToken languageMapping, JArray configuredLanguageMappings)
        {
            // When no configured mapping matches, the lookup returns null and CmsLanguage is set
            // to null.
            languageMapping[CmsLanguageKey] = GetMappedCmsLanguage(configuredLanguageMappings, (string) languageMapping[CynevexLanguageKey]);
        }
        
        private static JToken GetMappedCmsLanguage(JArray configuredLanguageMappings, string cynevexLanguage)
        {
            // The comparison is ordinal and case-sensitive, so "de-DE" does not match "de-de". A
            // configured entry without CynevexLanguage casts to null, and calling Equals on it
            // throws.
            var projectLanguageMapping = configuredLanguageMappings.FirstOrDefault(t => ((string) t[CynevexLanguageKey]).Equals(cynevexLanguage, StringComparison.Ordinal));
            return projectLanguageMapping?[CmsLanguageKey];
        }
    }
}
