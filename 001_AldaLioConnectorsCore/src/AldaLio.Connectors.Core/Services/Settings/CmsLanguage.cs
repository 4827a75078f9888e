/*
 * Language entry holding a culture name and its display name, either copied from a CultureInfo or
 * left empty for filling through the setters.
 */
using System.Globalization;

namespace AldaLio.Connectors.Core.Services.Settings
{
   public class CmsLanguage
   {
      public string Language { get; set; }

      public string DisplayName { get; set; }

      public CmsLanguage()
      { }

      public CmsLanguage(CultureInfo cultureInfo)
      {
         DisplayName = cultureInfo.DisplayName;
         Language = cultureInfo.Name;
      }
   }
}
