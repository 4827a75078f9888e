/*
 * Loads the connector settings and saves them back as a single whole.
 */
namespace AldaLio.Connectors.Core.Settings
{
    public interface IConnectorSettingsRepository
    {
        IConnectorSettings GetConnectorSettings();
        void SaveSettings(IConnectorSettings settings);
    }
}
