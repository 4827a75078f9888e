/*
 * Pairs a CMS language, kept as culture name plus display name, with a second language kept only
 * as its culture name; the empty constructor allows filling through setters.
 */
using System.Globalization;

namespace AldaLio.Connectors.Core.Services.Settings
{
   public class LanguageMapping
   {
      public CmsLanguage CmsLanguage { get; set; }

      public string LwLanguage { get; set; }

      public LanguageMapping()
      {}

      public LanguageMapping(CultureInfo cmsLanguage, CultureInfo lwLanguage)
      {
         CmsLanguage = new CmsLanguage(cmsLanguage);
         LwLanguage = lwLanguage.Name;
      }
   }
}
