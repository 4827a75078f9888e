/*
 * Abstract base for the settings payload: a general settings key, language mappings and four
 * mapping arrays, all set once by subclasses through the protected constructor. The arrays are
 * stored by reference, so a caller still holding one shares its contents with this object.
 */
namespace AldaLio.Connectors.Core.Services.Settings
{
   public abstract class SettingsDto
   {
      protected SettingsDto(GeneralSettingDto generalSettings, LanguageMapping[] languageMappings, CynevexItemMapping[] terminologyMappings, CynevexItemMapping[] workAreaMappings, CynevexItemMapping[] serviceMappings, CynevexItemMapping[] invoicingAccountMappings)
      {
         GeneralSettings = generalSettings;
         LanguageMappings = languageMappings;
         TerminologyMappings = terminologyMappings;
         WorkAreaMappings = workAreaMappings;
         ServiceMappings = serviceMappings;
         InvoicingAccountMappings = invoicingAccountMappings;
      }

      public GeneralSettingDto GeneralSettings { get; }
      public LanguageMapping[] LanguageMappings { get; }
      public CynevexItemMapping[] TerminologyMappings { get; }
      public CynevexItemMapping[] WorkAreaMappings { get; }
      public CynevexItemMapping[] ServiceMappings { get; }
      public CynevexItemMapping[] InvoicingAccountMappings { get; }
   }
}
