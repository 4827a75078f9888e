/*
 * Daily scheduled job that prunes language mappings whose Cynevex culture the service no longer
 * offers, then saves the settings and reports counts.
 */
namespace AldaLio.Connectors.EpiServer.Jobs
{
    using System.Collections.Generic;
    using System.Linq;

    using EPiServer.DataAbstraction;
    using EPiServer.PlugIn;

    using AldaLio.Connectors.Core.Api;
    using AldaLio.Connectors.EpiServer.Business.FrontEndTranslation;

    [ScheduledPlugIn(DisplayName = "AldaLio: Import cultures from Cynevex", DefaultEnabled = true, IntervalLength = 1, IntervalType = ScheduledIntervalType.Days)]
    public class ImportCulturesJob : ConnectorScheduledJob
    {
        /// <summary>
        /// Imports cultures from Cynevex
        /// </summary>
        /// <param name="apiManager">Instance of ApiManager already initialized.</param>
        protected override void Execute(ApiManager apiManager)
        {
            // Update language mappings
            var languages = apiManager.GetAldaLioCultures();

            // A null or empty culture list skips the whole run, so an empty reply never wipes the
            // mappings or saves the settings.
            if (languages != null && languages.Any())
            {
                string[] ids = languages.Select(x => x.Name).ToArray();
                var repository = ConnectorSettingsRepositoryFactory.Create();
                var settings = (Settings.EpiserverConnectorSettings)repository.GetConnectorSettings();
                int u = 0;
                int d = 0;
                // Iterates over a copy because matching mappings are removed from the live list
                // inside the loop.
                foreach (Core.Settings.ILanguageMapping mapping in settings.LanguageMappings.ToList())
                {
                    // u counts every mapping checked and d counts the removals, while mappings
                    // with no Cynevex culture are kept; e.g. three mappings with one stale culture
                    // give u=3, d=1.
                    u++;
                    if (mapping.CynevexLanguage != null)
                    {
                        if (!ids.Contains(mapping.CynevexLanguage.Name))
                        {
                            settings.LanguageMappings.Remove(mapping);
                            d++;
                        }
                    }
                }

                repository.SaveSettings(settings);
                Message = string.Format(TranslationDictionary.Lookup(TranslationDictionaryDomain.ScheduledJobs, "importCultures/jobCompleted"), languages.Count, u, d);
            }
        }
    } 
}
