/*
 * Produces the actions that run after a reimport. When EPiServer projects are enabled in the
 * settings, there is one action that adds the items to an EPiServer project; otherwise there are
 * none. The companion factory builds it from freshly loaded settings, the EPiServer project
 * repository from the service locator, and the connector's project repository.
 */
using System.Collections.Generic;
using AldaLio.Connectors.Core.Project;
using AldaLio.Connectors.EpiServer.Repository;
using AldaLio.Connectors.EpiServer.Settings;

namespace AldaLio.Connectors.EpiServer
{
    public class PostReimportActionsFactory
    {
        private readonly EpiserverConnectorSettings episerverConnectorSettings;
        private readonly EPiServer.DataAbstraction.ProjectRepository epiProjectRepository;
        private readonly Core.Repository.IProjectRepository projectRepository;

        public PostReimportActionsFactory(
            EpiserverConnectorSettings connectorSettings,
            EPiServer.DataAbstraction.ProjectRepository epiProjectRepository,
            Core.Repository.IProjectRepository projectRepository)
        {
            this.episerverConnectorSettings = connectorSettings;
            this.epiProjectRepository = epiProjectRepository;
            this.projectRepository = projectRepository;
        }

        /// <summary>
        /// This is an iterator, so the setting is read each time the sequence is enumerated, not
        /// when GetActions is called.
        /// </summary>
        public IEnumerable<IPostReimportAction> GetActions()
        {
            if (this.episerverConnectorSettings.EnableEpiserverProjects)
            {
                yield return new IncludeItemsInEpiserverProject(this.epiProjectRepository, this.projectRepository);
            }
        }
    }

    public class PostReimportActionsFactoryFactory
    {
        /// <summary>
        /// Settings are loaded once here and held for the factory's lifetime. The cast requires
        /// EpiserverConnectorSettings.
        /// </summary>
        public static PostReimportActionsFactory Create() => new PostReimportActionsFactory(
                (EpiserverConnectorSettings)ConnectorSettingsRepositoryFactory.Create().GetConnectorSettings(),
                new EpiserverServiceLocator().GetInstance<EPiServer.DataAbstraction.ProjectRepository>(),
                ProjectRepositoryFactory.Create());
    }
}
