/*
 * Derives the project step settings from the connector settings.
 */
using AldaLio.Connectors.Core.Settings;

namespace AldaLio.Connectors.Core.Services.Settings
{
    public interface IProjectSettingsMapper
    {
        ProjectStepSettings MapFrom(IConnectorSettings connectorSettings);
    }
}
