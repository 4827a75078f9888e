/*
 * Scheduled job, enabled by default with a 30-month interval, that passes the project repository,
 * API manager, item manager and item importer to Project.UpdateAllProjects. The content services
 * come from the EPiServer service locator. The job returns a fixed completion message from the
 * translation dictionary.
 */
using System;
using System.Linq;
using EPiServer;
using EPiServer.Core;
using EPiServer.PlugIn;
using EPiServer.DataAbstraction;
using EPiServer.ServiceLocation;
using AldaLio.Connectors.Core;
using AldaLio.Connectors.Core.Project;
using AldaLio.EpiServer.Translation.AddOn.Business.FrontEndTranslation;
using AldaLio.EpiServer.Translation.AddOn.DependencyInjection;
using AldaLio.EpiServer.Translation.AddOn.Repository;
using Project = AldaLio.Connectors.Core.Project.Project;

namespace AldaLio.EpiServer.Translation.AddOn.Jobs
{
    [ScheduledPlugIn(
        DisplayName = "AldaLio: Restart projects import",
        DefaultEnabled = true,
        IntervalLength = 30,
        IntervalType = ScheduledIntervalType.Months)]
    public class RestartProjectImportJob : ConnectorScheduledJob
    {
        public override string Execute()
        {
            try
            {
                var contentRepository = new EpiContentRepository(ServiceLocator.Current.GetInstance<IContentLoader>(), ServiceLocator.Current.GetInstance<IContentVersionRepository>());
                var apiManager = ApiManager.CreateApiManager(
                    new EpiTranslationSettingsManager(),
                    new EpiserverEnvironment());
                // A null manager returns ConnectorNotConfigured() before UpdateAllProjects is
                // called.
                if (apiManager == null)
                {
                    return ConnectorNotConfigured();
                }

                Project.UpdateAllProjects(
                    new EpiProjectRepository(),
                    apiManager,
                    new EpiItemManager(contentRepository),
                    new EpiItemImporter(ServiceLocator.Current.GetInstance<IContentRepository>()));
            }
            catch (Exception e)
            {
                // Unlike the import jobs, this job logs the exception without rethrowing it, so
                // Execute returns the completion text below even after a failure.
                ConnectorContext.Log.Error(string.Format("An error occurred while running the {0} job.", nameof(RestartProjectImportJob)), e);
            }

            return TranslationDictionary.Lookup(TranslationDictionaryDomain.ScheduledJobs, "restartProjectsImport/jobCompleted");
        }
    }
}
