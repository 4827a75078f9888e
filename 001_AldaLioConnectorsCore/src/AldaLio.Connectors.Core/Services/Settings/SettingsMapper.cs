/*
 * Base for two-way conversion between stored connector settings and the API settings DTO.
 * Subclasses implement both directions and use the protected helpers to convert mapping entries,
 * language pairs and the connection key; the helpers copy values field by field and keep no state.
 */
using System.Globalization;
using AldaLio.Connectors.Core.Configuration;
using AldaLio.Connectors.Core.Settings;

namespace AldaLio.Connectors.Core.Services.Settings
{
   public abstract class SettingsMapper : ISettingsMapper
   {
      public abstract SettingsDto FromConnectorSettings(IConnectorSettings connectorSettings);
      public abstract IConnectorSettings ToConnectorSettings(SettingsDto settingsDto);

      protected static CynevexItemMapping ToApiCynevexItemMapping(Core.Settings.CynevexItemMapping cynevexItemMapping)
      {
         return new CynevexItemMapping(cynevexItemMapping.CynevexId, cynevexItemMapping.Name, cynevexItemMapping.IsDefault, cynevexItemMapping.IsEnabled);
      }

      protected static ConnectionSettings ToConnectionSettings(GeneralSettingDto connectionSettings)
      {
         // A new WebConfigConfiguration is created on every call and given to the connection
         // settings with the key.
         return new ConnectionSettings(connectionSettings.Key, new WebConfigConfiguration());
      }

      protected LanguageMapping ToApiLanguageMapping(ILanguageMapping languageMapping)
      {
         // The two CultureInfo values feed LanguageMapping, which keeps the CMS display name but
         // only the name of the second culture.
         return new LanguageMapping(languageMapping.CmsLanguage, languageMapping.CynevexLanguage);
      }

      protected static ILanguageMapping ToLanguageMapping(LanguageMapping languageMapping)
      {
         // Both names go through new CultureInfo, so a null or unknown culture name makes this
         // throw instead of returning a mapping; a null CmsLanguage fails before that.
         return new Core.Settings.LanguageMapping(ToCultureInfo(languageMapping.CmsLanguage.Language), ToCultureInfo(languageMapping.LwLanguage));
      }

      private static CultureInfo ToCultureInfo(string language)
      {
         return new CultureInfo(language);
      }

      protected static Core.Settings.CynevexItemMapping ToCynevexItemMapping(CynevexItemMapping cynevexItem)
      {
         return new Core.Settings.CynevexItemMapping(cynevexItem.CynevexId, cynevexItem.Name, cynevexItem.IsDefault, cynevexItem.IsEnabled);
      }
   }
}
