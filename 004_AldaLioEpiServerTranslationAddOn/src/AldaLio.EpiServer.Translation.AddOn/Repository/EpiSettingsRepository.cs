/*
 * Stores connector settings in the EPiServer Dynamic Data Store as one entity that holds
 * serialized JSON. Loading takes the first stored entity and turns its JSON back into settings.
 * Saving converts the settings to a DTO, writes it into the existing entity or a new one, and
 * saves that entity. Both paths log any exception and rethrow it.
 */
using System;
using System.Linq;
using EPiServer.Data.Dynamic;
using AldaLio.Connectors.Core;
using AldaLio.EpiServer.Translation.AddOn.Repository.Entities.Settings;
using AldaLio.EpiServer.Translation.AddOn.Settings;

namespace AldaLio.EpiServer.Translation.AddOn.Repository
{
    public class EpiSettingsRepository
    {
        public ConnectorSettings GetSettings()
        {
            try
            {
                var store = GetStore();
                var entity = GetConnectorSettingsEntity(store);

                // Yields null when no entity is stored or when deserialization returns null.
                return entity?.DeserializeJson()?.ToConnectorSettings();
            }
            catch (Exception e)
            {
                ConnectorContext.Log.Error("Error occured during settings load.", e);
                throw;
            }
        }

        private static ConnectorSettingsEntity GetConnectorSettingsEntity(DynamicDataStore store)
        {
            // Only the first entity is read, so one record stands for the whole configuration.
            return store.LoadAll<ConnectorSettingsEntity>().FirstOrDefault();
        }

        private static DynamicDataStore GetStore()
        {
            return DynamicDataStoreFactory.Instance.GetStore(typeof(ConnectorSettingsEntity));
        }

        public void SaveSettings(ConnectorSettings settings)
        {
            try
            {
                var store = GetStore();

                var dto = ConnectorSettingsDto.FromConnectorSettings(settings);

                // Reusing the loaded entity keeps a single record, and a new entity is created
                // only when none exists yet.
                var entity = GetConnectorSettingsEntity(store) ?? new ConnectorSettingsEntity();
                entity.UpdateJson(dto);
                store.Save(entity);
            }
            catch (Exception e)
            {
                ConnectorContext.Log.Error("Error occured during settings save.", e);
                throw;
            }
        }
    }
}
