/*
 * Persists connector settings as a JSON payload inside one entity in the EPiServer Dynamic Data
 * Store. Loading takes the first stored entity, deserializes it, and combines it with the endpoint
 * configuration and the CMS languages enabled at that moment. When nothing is stored, empty
 * settings built from the configuration are returned. Saving converts the settings to a DTO and
 * then updates the first entity or creates one. Both paths log failures and rethrow them
 * unchanged.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using EPiServer.Data.Dynamic;
using AldaLio.Connectors.Core;
using AldaLio.Connectors.Core.Configuration;
using AldaLio.Connectors.Core.Repository;
using AldaLio.Connectors.Core.Settings;
using AldaLio.Connectors.EpiServer.Repository.Entities.Settings;
using AldaLio.Connectors.EpiServer.Settings;

namespace AldaLio.Connectors.EpiServer
{
    internal class EpiserverConnectorSettingsRepository : IConnectorSettingsRepository
    {
        private readonly IEndpointConfiguration configuration;
        private readonly ILanguageRepository languageRepository;

        public EpiserverConnectorSettingsRepository(
            IEndpointConfiguration configuration,
            ILanguageRepository languageRepository)
        {
            this.configuration = configuration;
            this.languageRepository = languageRepository;
        }

        public IConnectorSettings GetConnectorSettings()
        {
            try
            {
                using (var store = GetStore())
                {
                    var connectorSettingsEntity = GetConnectorSettingsEntity(store);
                    return this.ToConnectorSettings(connectorSettingsEntity);
                }
            }
            catch (Exception ex)
            {
                ConnectorContext.Log.Error("Error occured during settings load.", ex);
                throw;
            }
        }

        /// <summary>
        /// Only the first record counts and any further rows are ignored. Null means nothing has
        /// been saved yet.
        /// </summary>
        private static ConnectorSettingsEntity GetConnectorSettingsEntity(DynamicDataStore store)
        {
            return store.LoadAll<ConnectorSettingsEntity>().FirstOrDefault();
        }

        /// <summary>
        /// The store is keyed by the entity type and is disposed by each caller's using block.
        /// </summary>
        private static DynamicDataStore GetStore()
            => DynamicDataStoreFactory.Instance.GetStore(typeof(ConnectorSettingsEntity));

        public void SaveSettings(IConnectorSettings settings)
        {
            try
            {
                using (var store = GetStore())
                {
                    // Only EpiserverConnectorSettings can be saved; any other implementation fails
                    // the cast, and that failure is logged and rethrown.
                    var connectorSettingsDto = ConnectorSettingsDto.FromConnectorSettings((EpiserverConnectorSettings)settings);

                    // Reusing the loaded entity keeps one settings record instead of adding a new
                    // one on every save.
                    var existingSettings = GetConnectorSettingsEntity(store) 
                        ?? new ConnectorSettingsEntity();
                    existingSettings.UpdateJson(connectorSettingsDto);
                    store.Save(existingSettings);
                }
            }
            catch (Exception ex)
            {
                ConnectorContext.Log.Error("Error occured during settings save.", ex);
                throw;
            }
        }

        private IConnectorSettings ToConnectorSettings(ConnectorSettingsEntity connectorSettingsEntity)
        {
            // A null entity and a payload that deserializes to null both lead to the empty
            // defaults below.
            var settingsDto = connectorSettingsEntity?.DeserializeJson();
            if (settingsDto == null)
            {
                return EpiserverConnectorSettings.Empty(this.configuration);
            }

            // Languages are read at load time, so the returned settings reflect the branches
            // enabled right now.
            IReadOnlyCollection<CultureInfo> cmsLanguages = this.languageRepository.GetCmsLanguages();

            return settingsDto.ToConnectorSettings(
                            this.configuration,
                            cmsLanguages);
        }
    }
}
