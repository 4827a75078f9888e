/*
 * Builds a connector settings repository that reads endpoint configuration from web config and
 * languages from the EPiServer language branch repository.
 */
using EPiServer.DataAbstraction;
using AldaLio.Connectors.Core.Configuration;
using AldaLio.Connectors.Core.Settings;

namespace AldaLio.Connectors.EpiServer
{
    internal static class ConnectorSettingsRepositoryFactory
    {
        public static IConnectorSettingsRepository Create()
        {
            // A new service locator is created on each call, and only the language branch
            // repository is resolved from it.
            var serviceLocator = new EpiserverServiceLocator();
            var languageBranchRepository = serviceLocator.GetInstance<ILanguageBranchRepository>();

            return
                new EpiserverConnectorSettingsRepository(
                    new WebConfigConfiguration(),
                    new EpiserverLanguageRepository(languageBranchRepository));
        }
    }
}
