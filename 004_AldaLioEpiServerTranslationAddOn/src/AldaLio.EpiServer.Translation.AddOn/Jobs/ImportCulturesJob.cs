/*
 * A daily scheduled job that fetches the cultures known to the translation service and prunes the
 * stored culture mappings that point to cultures it no longer reports. Settings are loaded once,
 * edited in memory, and saved only when the service returned at least one culture. A null or empty
 * reply therefore leaves the mappings untouched.
 */
using System;
using System.Linq;
using EPiServer.PlugIn;
using AldaLio.Connectors.Core;
using AldaLio.EpiServer.Translation.AddOn.Repository;

namespace AldaLio.EpiServer.Translation.AddOn.Jobs
{
    [ScheduledPlugIn(DisplayName = "AldaLio: Import cultures from Cynevex", DefaultEnabled = true, IntervalLength = 1, IntervalType = EPiServer.DataAbstraction.ScheduledIntervalType.Days)]
    public class ImportCulturesJob : ConnectorScheduledJob
    {
        /// <summary>
        /// Used when called as a scheduled job
        /// </summary>
        public override string Execute()
        {
            ConnectorContext.Log.Info("ImportCulturesJob executing");
            int total = 0;
            int deleted = 0;
            int nr = 0;
            var connectorSettingsRepository = new EpiSettingsRepository();
            var connectorSettings = connectorSettingsRepository.GetSettings();
            try
            {
                // A null manager means the connector has no usable configuration, so the job stops
                // with a localized message and changes nothing.
                var apiManager = ApiManager.CreateApiManager(new EpiTranslationSettingsManager(), new EpiserverEnvironment());

                if (apiManager == null)
                    return ConnectorNotConfigured();

                var connectorCultures = apiManager.GetAldaLioCultures();
                if (connectorCultures != null && connectorCultures.Any())
                {
                    total = connectorCultures.Count;
                    var connectorCulturesCode = connectorCultures.Select(x => x.Name).ToArray();

                    // Delete only the cultures that are mapped and not in Cynevex (don't delete the cultures that aren't mapped yet)
                    foreach (var item in connectorSettings.CultureMappings.ToList())
                    {
                        // nr counts every mapping inspected. For example, with service cultures
                        // {de-DE, fr-FR} and mappings to de-DE, es-ES and one unmapped, nr=3,
                        // deleted=1 and total=2.
                        ++nr;
                        // Mappings with no service language set are kept, as they are still
                        // waiting to be mapped.
                        if (item.CynevexLanguage != null && !connectorCulturesCode.Contains(item.CynevexLanguage.Name))
                        {
                            connectorSettings.CultureMappings.Remove(item);
                            ++deleted;
                        }
                    }

                    // The removals above act on a ToList copy, so changing the list is allowed,
                    // and they only persist once this save runs.
                    connectorSettingsRepository.SaveSettings(connectorSettings);
                }

            }
            catch (Exception ex)
            {
                ConnectorContext.Log.Error("An error occured while importing Cynevex cultures.", ex);
                // Rethrowing after logging lets the scheduler record the run as failed.
                throw;
            }
            // The localized template receives total, nr and deleted as arguments 0, 1 and 2.
            return string.Format(TranslationDictionary.Lookup(TranslationDictionaryDomain.ScheduledJobs, "importCultures/jobCompleted"), total, nr, deleted);
        }
    }
}
