/*
 * Converts a CMS-to-Cynevex culture pair to culture names and back. The constructor takes the CMS
 * culture first, the opposite of LanguageMappingDto.
 */
using System.Globalization;

namespace AldaLio.EpiServer.Translation.AddOn.Repository.Entities.Settings {
    public class CultureMappingDto {
        public string CmsLanguage { get; set; }
        public string CynevexLanguage { get; set; }

        public AddOn.Settings.CultureMapping ToCultureMapping() {
            // A null name throws ArgumentNullException.
            return new AddOn.Settings.CultureMapping(new CultureInfo(CmsLanguage), new CultureInfo(CynevexLanguage));
        }

        public static CultureMappingDto FromCultureMapping(AddOn.Settings.CultureMapping cultureMapping) {
            return new CultureMappingDto {
                CmsLanguage = cultureMapping.CmsLanguage.Name,
                CynevexLanguage = cultureMapping.CynevexLanguage.Name
            };
        }
    }
}
