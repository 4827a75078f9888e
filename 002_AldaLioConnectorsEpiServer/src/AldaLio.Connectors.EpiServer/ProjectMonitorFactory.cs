/*
 * Wires up the project monitor by hand, building its dependencies in order. The settings feed the
 * translation client used by the API manager, and that one API manager is shared by the assignment
 * and project monitoring job factories. The same job registry and project repository instances go
 * to both the project job factory and the monitor.
 */
using System.Linq;
using AldaLio.Connectors.Core.Api;
using AldaLio.Connectors.Core.Project;
using AldaLio.Connectors.EpiServer.Repository;

namespace AldaLio.Connectors.EpiServer
{
    internal class ProjectMonitorFactory
    {
        public static IProjectMonitor Create()
        {
            var projectMonitoringJobRegistry = new EpiserverProjectMonitoringJobRegistry();

            var connectorSettingsRepository = ConnectorSettingsRepositoryFactory.Create();
            var connectorEnvironment = new EpiserverEnvironment();
            var apiManager = new ApiManager(TranslationClientLibraryFactory.Create(connectorSettingsRepository, connectorEnvironment));

            var projectRepository = ProjectRepositoryFactory.Create();

            var assignmentMonitoringJobFactory = new AssignmentMonitoringJobFactory(apiManager, ProjectFieldsRepositoryFactory.Create(), ItemImporterFactory.Create());

            var postImportFactory = PostImportActionsFactoryFactory.Create();
            // The post-import actions are listed once here, so the job factory receives a fixed
            // list.
            var postImportActions = postImportFactory.GetActions().ToList();

            var projectMonitoringJobFactory = new ProjectMonitoringJobFactory(projectMonitoringJobRegistry,
                apiManager,
                assignmentMonitoringJobFactory,
                projectRepository,
                postImportActions);

            return new Core.Project.ProjectMonitor(projectMonitoringJobRegistry, projectRepository, projectMonitoringJobFactory);
        }
    }
}
