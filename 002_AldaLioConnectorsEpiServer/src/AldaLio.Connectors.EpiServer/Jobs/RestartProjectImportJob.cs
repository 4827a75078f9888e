/*
 * By default this job runs every five minutes. It builds a PendingProjectCreator from repository
 * and strategy factories plus the ApiManager supplied by the base class. It then creates pending
 * projects and runs the project monitor.
 */
using EPiServer.DataAbstraction;
using EPiServer.PlugIn;
using EPiServer.Scheduler;
using AldaLio.Connectors.Core;
using AldaLio.Connectors.Core.Api;
using AldaLio.Connectors.Core.Project;
using AldaLio.Connectors.EpiServer.Repository;

namespace AldaLio.Connectors.EpiServer.Jobs
{
    [ScheduledPlugIn(GUID = "F94E34F1-2A4F-4A15-B7E8-701BCAB557E9", DisplayName = "AldaLio: Import Projects", Description = "This job checks the AldaLio platform for project updates and imports content if any is available.", DefaultEnabled = true, IntervalLength = 5, IntervalType = ScheduledIntervalType.Minutes)]
    public class RestartProjectImportJob : ConnectorScheduledJob
    {
        protected override void Execute(ApiManager apiManager)
        {
            var pendingProjectsRepo = ProjectRepositoryFactory.Create();
            var pendingProjectFieldsRepo = ProjectFieldsRepositoryFactory.Create();
            var assignmentFactory = AssignmentFactoryFactory.Create();
            var documentOrderingStrategy = DocumentOrderStrategyFactory.Create();

            var pendingProjectCreator = new PendingProjectCreator(pendingProjectsRepo, pendingProjectFieldsRepo, apiManager, assignmentFactory, documentOrderingStrategy);
            var projectMonitor = ProjectMonitorFactory.Create();

            // Blocks on the async creation because the base Execute is synchronous. This also
            // guarantees that newly created pending projects exist before Monitor runs.
            pendingProjectCreator.CreatePendingProjects().GetAwaiter().GetResult();
            projectMonitor.Monitor();
        }
    }
}
