/*
 * Stores the connector settings document as JSON in the "AldaLio.ConnectorSettings" dynamic data
 * store, with no indexed column.
 */
using EPiServer.Data.Dynamic;

namespace AldaLio.EpiServer.Translation.AddOn.Repository.Entities.Settings {
    [EPiServerDataStore(AutomaticallyRemapStore = true, AutomaticallyCreateStore = true,
        StoreName = "AldaLio.ConnectorSettings")]
    public class ConnectorSettingsEntity : JsonEntity<ConnectorSettingsDto> {
    }
}
