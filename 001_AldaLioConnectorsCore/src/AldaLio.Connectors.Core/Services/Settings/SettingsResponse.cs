/*
 * Pairs the current settings DTO with connector version and host information, both set once.
 */
namespace AldaLio.Connectors.Core.Services.Settings
{
   public class SettingsResponse
   {
      public SettingsDto ConnectorSettings { get; }
      public ConnectorInformation ConnectorInformation { get; }


      public SettingsResponse(SettingsDto connectorSettings, ConnectorInformation connectorInformation)
      {
         ConnectorSettings = connectorSettings;
         ConnectorInformation = connectorInformation;
      }
   }
}
