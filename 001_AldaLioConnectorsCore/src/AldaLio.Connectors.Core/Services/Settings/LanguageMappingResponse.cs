/*
 * Wraps an array of language mappings as a response; the given array reference is kept as is.
 */
namespace AldaLio.Connectors.Core.Services.Settings
{
   public class LanguageMappingResponse
   {
      public LanguageMapping[] LanguageMappings { get; }

      public LanguageMappingResponse(LanguageMapping[] languageMappings)
      {
         LanguageMappings = languageMappings;
      }
   }
}
