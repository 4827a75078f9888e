/*
 * Persists only the connection key. ToConnectionSettings pairs that key with the endpoint
 * configuration the caller passes in, so the endpoint details are never stored with the key.
 */
using AldaLio.Connectors.Core.Configuration;
using AldaLio.Connectors.Core.Settings;

namespace AldaLio.Connectors.EpiServer.Repository.Entities.Settings
{
    public class ConnectionSettingsDto
    {
        public string Key { get; set; }

        public ConnectionSettings ToConnectionSettings(IEndpointConfiguration configuration)
        {
            return new ConnectionSettings(Key, configuration);
        }

        public static ConnectionSettingsDto FromConnectionSettings(IConnectionSettings connectionSettings)
        {
            return new ConnectionSettingsDto
            {
                Key = connectionSettings.Key
            };
        }
    }
}
