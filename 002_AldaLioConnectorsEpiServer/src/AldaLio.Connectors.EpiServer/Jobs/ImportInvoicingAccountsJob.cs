/*
 * Runs daily under the Episerver scheduler, hands the pruning of invoicing account mappings to
 * ScheduledJobManager, and then saves the settings with a summary message.
 */
using EPiServer.PlugIn;

namespace AldaLio.Connectors.EpiServer.Jobs
{
    using System.Linq;

    using AldaLio.Connectors.Core.Api;
    using AldaLio.Connectors.EpiServer.Business.FrontEndTranslation;

    // This job fetches data from Cynevex and removes local mappings that no longer exist in Cynevex.
    [ScheduledPlugIn(DisplayName = "AldaLio: Import invoicing accounts from Cynevex", DefaultEnabled = true, IntervalLength = 1, IntervalType = EPiServer.DataAbstraction.ScheduledIntervalType.Days)]
    public class ImportInvoicingAccountsJob : ConnectorScheduledJob
    {
        protected override void Execute(ApiManager apiManager)
        {
            var data = apiManager.GetAldaLioInvoicingAccounts();

            // Nothing is pruned or saved when the service returns null or no accounts, so existing
            // mappings stay intact.
            if (data != null && data.Any())
            {
                var ids = data.Select(x => x.Id).ToArray();
                var repository = ConnectorSettingsRepositoryFactory.Create();
                var settings = (Settings.EpiserverConnectorSettings)repository.GetConnectorSettings();

                int u = 0;
                int d = 0;
                // u and d start at zero and come back as the numbers of mappings checked and
                // removed; the message reports accounts fetched, then u, then d.
                ScheduledJobManager.RemoveMappingsNotInCynevex(settings.InvoicingAccountMappings, ids, ref u, ref d);

                repository.SaveSettings(settings);
                Message = string.Format(TranslationDictionary.Lookup(TranslationDictionaryDomain.ScheduledJobs, "importInvoicingAccounts/jobCompleted"), data.Count, u, d);
            }
        }
    }
}
