/*
 * Converts connector settings into a SettingsDto and back again, with one method for each
 * direction.
 */
using AldaLio.Connectors.Core.Settings;

namespace AldaLio.Connectors.Core.Services.Settings
{
    public interface ISettingsMapper
    {
        SettingsDto FromConnectorSettings(IConnectorSettings connectorSettings);
        IConnectorSettings ToConnectorSettings(SettingsDto settingsDto);
    }
}
