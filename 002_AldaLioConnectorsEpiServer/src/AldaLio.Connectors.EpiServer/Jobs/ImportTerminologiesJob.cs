/*
 * Daily scheduled job that removes terminology mappings that match no terminology id returned by
 * the service, then saves the settings with a completion message.
 */
namespace AldaLio.Connectors.EpiServer.Jobs
{
    using System.Linq;

    using EPiServer.PlugIn;

    using AldaLio.Connectors.Core.Api;
    using AldaLio.Connectors.EpiServer.Business.FrontEndTranslation;

    [ScheduledPlugIn(DisplayName = "AldaLio: Import terminologies from Cynevex", DefaultEnabled = true, IntervalLength = 1, IntervalType = EPiServer.DataAbstraction.ScheduledIntervalType.Days)]
    public class ImportTerminologiesJob : ConnectorScheduledJob
    {
        protected override void Execute(ApiManager apiManager)
        {
            var data = apiManager.GetAldaLioTerminologies();

            // When no terminologies are returned, the settings are neither pruned nor saved.
            if (data != null && data.Any())
            {
                var ids = data.Select(x => x.Id).ToArray();
                var repository = ConnectorSettingsRepositoryFactory.Create();
                var settings = (Settings.EpiserverConnectorSettings)repository.GetConnectorSettings();

                int u = 0;
                int d = 0;
                // The counters are passed by reference and fill the message with the fetched
                // count, the mappings checked and the mappings removed, in that order.
                ScheduledJobManager.RemoveMappingsNotInCynevex(settings.TerminologyMappings, ids, ref u, ref d);

                repository.SaveSettings(settings);
                Message = string.Format(TranslationDictionary.Lookup(TranslationDictionaryDomain.ScheduledJobs, "importTerminologies/jobCompleted"), data.Count, u, d);
            }
        }
    }
}
