namespace AldaLio.Connectors.EpiServer.Jobs
{
    using System.Linq;

    using EPiServer.PlugIn;

    using AldaLio.Connectors.Core.Api;

    [ScheduledPlugIn(DisplayName = "AldaLio: Import products from Cynevex", DefaultEnabled = true, IntervalLength = 1, IntervalType = EPiServer.DataAbstraction.ScheduledIntervalType.Days)]
    public class ImportProductsJob : ConnectorScheduledJob
    {
        protected override void Execute(ApiManager apiManager)
        {
            var data = apiManager.GetAldaLioProducts();

            if (data != null && data.Any())
            {
                var ids = data.Select(x => x.Id).ToArray();
                var repository = new Repository.EpiConnectorSettingsRepository();
                var settings = (Settings.EpiserverConnectorSettings)repository.GetConnectorSettings();

                int u = 0;
                int d = 0;
                ScheduledJobManager.RemoveMappingsNotInCynevex(settings.ProductMappings, ids, ref u, ref d);

                repository.SaveSettings(settings);
            }
        }
    }
}
