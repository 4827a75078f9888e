/*
 * Scheduled job, run daily and enabled by default, that reconciles the stored work area mappings
 * with the work areas Cynevex reports. After loading the settings and building an API manager, it
 * fetches the work areas. If any come back, it deletes each mapping with an unknown Cynevex ID and
 * saves the settings. The job never adds mappings, and its message states the fetched, processed
 * and deleted counts.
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
        DisplayName = "AldaLio: Import work areas from Cynevex",
        DefaultEnabled = true,
        IntervalLength = 1,
        IntervalType = ScheduledIntervalType.Days)]
    public class ImportWorkAreasJob : AldaLio.EpiServer.Translation.AddOn.Jobs.ConnectorScheduledJob
    {
        public override string Execute()
        {
            ConnectorContext.Log.Info("ImportWorkAreasJob executing");

            var importedWorkAreasCount = 0;
            var processed = 0;
            var deleted = 0;

            var settingsRepository = new EpiSettingsRepository();
            // Outside the try, so an exception while loading settings is not logged by this job.
            var connectorSettings = settingsRepository.GetSettings();

            try
            {
                var apiManager = ApiManager.CreateApiManager(
                    new EpiTranslationSettingsManager(),
                    new EpiserverEnvironment());

                if (apiManager == null)
                {
                    // The job returns ConnectorNotConfigured() when no manager could be created,
                    // changing nothing.
                    return ConnectorNotConfigured();
                }

                var aldalioWorkareas = apiManager.GetAldaLioWorkareas();

                // A null or empty list leaves every mapping in place and skips the save, guarding
                // against an empty API response.
                if (aldalioWorkareas != null
                    && aldalioWorkareas.Any())
                {
                    importedWorkAreasCount = aldalioWorkareas.Count;

                    var cynevexIds = aldalioWorkareas
                        .Select(x => x.Id).ToArray();

                    ScheduledJobManager.RemoveMappingsNotInCynevex(connectorSettings.WorkAreaMappings,
                        cynevexIds,
                        ref processed,
                        ref deleted);

                    settingsRepository.SaveSettings(connectorSettings);
                }
            }
            catch (Exception ex)
            {
                ConnectorContext.Log.Error("An error occurred while importing Cynevex work areas.", ex);
                // The exception is logged and then rethrown out of Execute.
                throw;
            }

            // For example, 3 work areas returned against 3 mappings that all match give the
            // message 3, 3 and 0.
            return string.Format(
                TranslationDictionary.Lookup(TranslationDictionaryDomain.ScheduledJobs, "importWorkAreas/jobCompleted"),
                importedWorkAreasCount,
                processed,
                deleted);
        }
    }
}
