using EPiServer.PlugIn;

namespace AldaLio.Connectors.EpiServer.Jobs
{
    using System.Linq;

    using AldaLio.Connectors.Core.Api;

    // This job fetches data from Cynevex and removes local mappings that no longer exist in Cynevex.
    [ScheduledPlugIn(DisplayName = "AldaLio: Import invoicing accounts from Cynevex", DefaultEnabled = true, IntervalLength = 1, IntervalType = EPiServer.DataAbstraction.ScheduledIntervalType.Days)]
    public class ImportInvoicingAccountsJob : ConnectorScheduledJob
    {
        protected override void Execute(ApiManager apiManager)
        {
            var data = apiManager.GetAldaLioInvoicingAccounts();

            if (data != null && data.Any())
            {
                var ids = data.Select(x => x.Id).ToArray();
                var settings = (Settings.EpiserverConnectorSettings)new Repository.EpiConnectorSettingsRepository().GetConnectorSettings();

                int u = 0;
                int d = 0;
                ScheduledJobManager.RemoveMappingsNotInCynevex(settings.InvoicingAccountMappings, ids, ref u, ref d);

                new Repository.EpiConnectorSettingsRepository().SaveSettings(settings);
            }
        }
    }
}
