/*
 * Scheduled job, run daily and enabled by default, that removes terminology mappings whose Cynevex
 * ID no longer appears among the terminologies Cynevex returns. It loads the settings, creates an
 * API manager and fetches the terminologies. Only when that list has entries does it prune the
 * mappings, tallying processed and deleted ones, and persist the settings. Nothing is added to the
 * mappings, and the result message carries the fetched, processed and deleted counts.
 */
using System;
using System.Linq;
using EPiServer.DataAbstraction;
using EPiServer.PlugIn;
using AldaLio.Connectors.Core;
using AldaLio.EpiServer.Translation.AddOn.Business.FrontEndTranslation;
using AldaLio.EpiServer.Translation.AddOn.DependencyInjection;
using AldaLio.EpiServer.Translation.AddOn.Repository;
using AldaLio.EpiServer.Translation.AddOn.Settings;
using AldaLio.Translation.Client;

namespace AldaLio.EpiServer.Translation.AddOn.Jobs
{
    [ScheduledPlugIn(
        DisplayName = "AldaLio: Import terminologies from Cynevex",
        DefaultEnabled = true,
        IntervalLength = 1,
        IntervalType = ScheduledIntervalType.Days)]
    public class ImportTerminologiesJob : AldaLio.EpiServer.Translation.AddOn.Jobs.ConnectorScheduledJob
    {
        public override string Execute()
        {
            ConnectorContext.Log.Info("ImportTerminologiesJob executing");

            var importedTerminologiesCount = 0;
            var processed = 0;
            var deleted = 0;

            var settingsRepository = new EpiSettingsRepository();
            // Because this runs outside the try, a settings load failure escapes without the job's
            // own error log entry.
            var connectorSettings = settingsRepository.GetSettings();

            try
            {
                var apiManager = ApiManager.CreateApiManager(
                    new EpiTranslationSettingsManager(),
                    new EpiserverEnvironment());

                if (apiManager == null)
                {
                    // A null manager returns ConnectorNotConfigured() before any terminology is
                    // fetched.
                    return ConnectorNotConfigured();
                }

                var aldalioTerminologies =
                    apiManager.GetAldaLioTerminologies();

                // When the response is null or empty the mappings are left as they are and nothing
                // is saved, so the three counts remain 0.
                if (aldalioTerminologies != null
                    && aldalioTerminologies.Any())
                {
                    importedTerminologiesCount = aldalioTerminologies.Count;

                    var cynevexIds = aldalioTerminologies
                        .Select(x => x.Id).ToArray();

                    ScheduledJobManager.RemoveMappingsNotInCynevex(connectorSettings.TerminologyMappings,
                        cynevexIds,
                        ref processed,
                        ref deleted);

                    settingsRepository.SaveSettings(connectorSettings);
                }
            }
            catch (Exception ex)
            {
                ConnectorContext.Log.Error("An error occurred while importing Cynevex terminologies.", ex);
                // Logged, then rethrown, so Execute does not return a completion message after a
                // failure.
                throw;
            }

            // For example, terminologies 7 and 9 from Cynevex against mappings 7, 8 and 9 remove
            // mapping 8 and give the message 2, 3 and 1.
            return string.Format(
                TranslationDictionary.Lookup(TranslationDictionaryDomain.ScheduledJobs, "importTerminologies/jobCompleted"),
                importedTerminologiesCount,
                processed,
                deleted);
        }
    }
}
