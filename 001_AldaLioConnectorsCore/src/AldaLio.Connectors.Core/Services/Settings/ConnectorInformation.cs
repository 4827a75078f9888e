/*
 * Immutable pair of connector version and host, set once in the constructor and carried by
 * SettingsResponse.
 */
namespace AldaLio.Connectors.Core.Services.Settings
{
   public class ConnectorInformation
   {
      public string Version { get; }
      public string Host { get; }

      public ConnectorInformation(string version, string host)
      {
         Version = version;
         Host = host;
      }
   }
}
