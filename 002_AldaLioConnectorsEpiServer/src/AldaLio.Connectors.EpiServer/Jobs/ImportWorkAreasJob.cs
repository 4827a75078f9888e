/*
 * Daily scheduled job that reconciles work area mappings with the work areas the service currently
 * returns, deleting mappings whose id is gone.
 */
namespace AldaLio.Connectors.EpiServer.Jobs
{
    using System.Linq;

    using EPiServer.PlugIn;

    using AldaLio.Connectors.Core.Api;
    using AldaLio.Connectors.EpiServer.Business.FrontEndTranslation;

    [ScheduledPlugIn(DisplayName = "AldaLio: Import work areas from Cynevex", DefaultEnabled = true, IntervalLength = 1, IntervalType = EPiServer.DataAbstraction.ScheduledIntervalType.Days)]
    public class ImportWorkAreasJob : ConnectorScheduledJob
    {
        protected override void Execute(ApiManager apiManager)
        {
            var data = apiManager.GetAldaLioWorkareas();

            // Settings are loaded only when data has arrived; otherwise the job ends without
            // saving or setting a message.
            if (data != null && data.Any())
            {
                var repository = ConnectorSettingsRepositoryFactory.Create();
                var settings = (Settings.EpiserverConnectorSettings)repository.GetConnectorSettings();
                var ids = data.Select(x => x.Id).ToArray();

                int u = 0;
                int d = 0;
                ScheduledJobManager.RemoveMappingsNotInCynevex(settings.WorkAreaMappings, ids, ref u, ref d);

                repository.SaveSettings(settings);
                // The changed settings object is saved as a whole before the message is built from
                // data.Count, u and d.
                Message = string.Format(TranslationDictionary.Lookup(TranslationDictionaryDomain.ScheduledJobs, "importWorkAreas/jobCompleted"), data.Count, u, d);
            }
        }
    }
}
