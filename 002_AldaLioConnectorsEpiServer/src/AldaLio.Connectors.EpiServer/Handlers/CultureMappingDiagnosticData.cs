/*
 * Serializable snapshot that turns a language mapping into two culture-name strings for diagnostic
 * output.
 */
namespace AldaLio.Connectors.EpiServer.Handlers
{
    using System;

    using Core.Settings;

    [Serializable]
    public class CultureMappingDiagnosticData
    {
        public string CmsLanguage { get; set; }

        public string CynevexLanguage { get; set; }

        /// <summary>
        /// Returns null for a null mapping, and a mapping with no CynevexLanguage gives a null
        /// CynevexLanguage name instead of throwing.
        /// </summary>
        public static CultureMappingDiagnosticData FromEpiCultureMapping(ILanguageMapping languageMapping)
        {
            if (languageMapping == null)
            {
                return null;
            }

            return new CultureMappingDiagnosticData
            {
                CmsLanguage = languageMapping.CmsLanguage.Name,
                CynevexLanguage = languageMapping.CynevexLanguage?.Name
            };
        }
    }
}
