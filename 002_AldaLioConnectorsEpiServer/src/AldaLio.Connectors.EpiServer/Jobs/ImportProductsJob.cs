/*
 * Daily scheduled job that drops service mappings whose Cynevex product id is absent from the
 * fetched product list, saves the settings and sets a summary message.
 */
namespace AldaLio.Connectors.EpiServer.Jobs
{
    using System.Linq;

    using EPiServer.PlugIn;

    using AldaLio.Connectors.Core.Api;
    using AldaLio.Connectors.EpiServer.Business.FrontEndTranslation;

    [ScheduledPlugIn(DisplayName = "AldaLio: Import products from Cynevex", DefaultEnabled = true, IntervalLength = 1, IntervalType = EPiServer.DataAbstraction.ScheduledIntervalType.Days)]
    public class ImportProductsJob : ConnectorScheduledJob
    {
        protected override void Execute(ApiManager apiManager)
        {
            var data = apiManager.GetAldaLioServices();

            // A null or empty product list leaves the settings untouched and the message unset.
            if (data != null && data.Any())
            {
                var ids = data.Select(x => x.Id).ToArray();
                var repository = ConnectorSettingsRepositoryFactory.Create();
                var settings = (Settings.EpiserverConnectorSettings)repository.GetConnectorSettings();

                int u = 0;
                int d = 0;
                // E.g. fetched ids {1, 2} and mappings with ids 1 and 3 give u=2, d=1, leaving
                // only the mapping for id 1.
                ScheduledJobManager.RemoveMappingsNotInCynevex(settings.ServiceMappings, ids, ref u, ref d);

                repository.SaveSettings(settings);
                Message = string.Format(TranslationDictionary.Lookup(TranslationDictionaryDomain.ScheduledJobs, "importProducts/jobCompleted"), data.Count, u, d);
            }
        }
    }
}
