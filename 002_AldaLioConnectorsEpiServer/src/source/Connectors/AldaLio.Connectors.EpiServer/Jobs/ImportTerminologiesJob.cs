namespace AldaLio.Connectors.EpiServer.Jobs
{
    using System.Linq;

    using EPiServer.PlugIn;

    using AldaLio.Connectors.Core.Api;

    [ScheduledPlugIn(DisplayName = "AldaLio: Import terminologies from Cynevex", DefaultEnabled = true, IntervalLength = 1, IntervalType = EPiServer.DataAbstraction.ScheduledIntervalType.Days)]
    public class ImportTerminologiesJob : ConnectorScheduledJob
    {
        protected override void Execute(ApiManager apiManager)
        {
            var data = apiManager.GetAldaLioTerminologies();

            if (data != null && data.Any())
            {
                var ids = data.Select(x => x.Id).ToArray();
                var repository = new Repository.EpiConnectorSettingsRepository();
                var settings = (Settings.EpiserverConnectorSettings)repository.GetConnectorSettings();

                int u = 0;
                int d = 0;
                ScheduledJobManager.RemoveMappingsNotInCynevex(settings.TerminologyMappings, ids, ref u, ref d);

                repository.SaveSettings(settings);
            }
        }
    }
}
