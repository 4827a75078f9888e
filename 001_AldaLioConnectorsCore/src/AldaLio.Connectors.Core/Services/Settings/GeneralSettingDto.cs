/*
 * Carries a single settings key, which SettingsMapper turns into ConnectionSettings.
 */
namespace AldaLio.Connectors.Core.Services.Settings
{
   public class GeneralSettingDto
   {
      public string Key { get; }

      public GeneralSettingDto(string key)
      {
         Key = key;
      }
   }
}
