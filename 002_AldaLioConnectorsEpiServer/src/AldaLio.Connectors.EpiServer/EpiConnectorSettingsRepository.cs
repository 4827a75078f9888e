/*
 * Persists the connector settings as one JSON-carrying entity in the EPiServer Dynamic Data Store.
 * A read loads the first stored entity, deserializes its JSON into a DTO and converts that to
 * settings. A save turns settings into a DTO and writes it into the existing entity or a new one.
 * Both paths log any exception and rethrow it.
 */
using System;
using System.Linq;
using EPiServer.Data.Dynamic;
using AldaLio.Connectors.Core;
using AldaLio.Connectors.Core.Settings;
using AldaLio.Connectors.EpiServer.Repository.Entities.Settings;
using AldaLio.Connectors.EpiServer.Settings;

namespace AldaLio.Connectors.EpiServer
{
    public class EpiConnectorSettingsRepository : IConnectorSettingsRepository
    {
        public IConnectorSettings GetConnectorSettings()
        {
            try
            {
                // With no stored entity the null-conditional chain yields null, so callers get
                // null rather than an exception.
                var dto = GetConnectorSettingsEntity(GetStore())?.DeserializeJson();
                return dto?.ToConnectorSettings();
            }
            catch (Exception ex)
            {
                ConnectorContext.Log.Error("Error occured during settings load.", ex);
                throw;
            }
        }

        private static ConnectorSettingsEntity GetConnectorSettingsEntity(DynamicDataStore store)
        {
            return store.LoadAll<ConnectorSettingsEntity>().FirstOrDefault();
        }

        private static DynamicDataStore GetStore()
        {
            return DynamicDataStoreFactory.Instance.GetStore(typeof(ConnectorSettingsEntity));
        }

        public void SaveSettings(EpiserverConnectorSettings settings)
        {
            try
            {
                var store = GetStore();
                var dto = ConnectorSettingsDto.FromConnectorSettings(settings);
                // Updating the first stored entity, the same one GetConnectorSettings reads, keeps
                // saved values visible to later reads.
                var connectorSettingsEntity = GetConnectorSettingsEntity(store) ?? new ConnectorSettingsEntity();
                connectorSettingsEntity.UpdateJson(dto);
                store.Save(connectorSettingsEntity);
            }
            catch (Exception ex)
            {
                ConnectorContext.Log.Error("Error occured during settings save.", ex);
                throw;
            }
        }
    }
}
