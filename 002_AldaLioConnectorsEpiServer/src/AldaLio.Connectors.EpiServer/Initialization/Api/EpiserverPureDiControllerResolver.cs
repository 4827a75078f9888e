/*
 * Fills the creation hooks of the shared PureDiControllerResolver with Episerver-specific
 * services, so the base class can build its API controllers without a container. Each override
 * returns a new object on each call, built either by a factory or from the Episerver
 * ServiceLocator. The feature and testing toggles are only passed through to the base constructor.
 */
using System.Collections.Generic;
using EPiServer;
using EPiServer.Core;
using EPiServer.DataAbstraction;
using EPiServer.ServiceLocation;
using AldaLio.Connectors.Core;
using AldaLio.Connectors.Core.Api;
using AldaLio.Connectors.Core.Configuration;
using AldaLio.Connectors.Core.Project;
using AldaLio.Connectors.Core.Repository;
using AldaLio.Connectors.Core.Settings;
using AldaLio.Connectors.EpiServer.Repository;
using AldaLio.Connectors.EpiServer.Services;
using AldaLio.Connectors.Core.Services.Projects;
using AldaLio.Connectors.Web.Api.Initialization;

namespace AldaLio.Connectors.EpiServer.Initialization.Api
{
    internal class EpiserverPureDiControllerResolver : PureDiControllerResolver
    {
        public EpiserverPureDiControllerResolver(IFeatureToggles featureToggles, ITestingToggles testingToggles) 
            : base(featureToggles, testingToggles)
        {
        }
        
        protected override IProjectRepository CreateProjectRepository()
        {
            return ProjectRepositoryFactory.Create();
        }
        
        protected override IDocumentPathResolver CreateDocumentPathResolver()
        {
            return DocumentPathResolverFactory.Create();
        }

        protected override ILanguageDisplayNameResolver CreateLanguageDisplayNameResolver()
        {
            return new EpiserverLanguageDisplayNameResolver(ServiceLocator.Current.GetInstance<ILanguageBranchRepository>());
        }
        
        protected override IDocumentImporter CreateDocumentImporter()
        {
            // The settings repository and the Episerver environment feed the translation client
            // library. ApiManager wraps that library, and DocumentImporter pairs the ApiManager
            // with the item importer.
            IConnectorSettingsRepository settingsRepository = ConnectorSettingsRepositoryFactory.Create();
            var episerverEnvironment = new EpiserverEnvironment();
            
            var apiManager = new ApiManager(TranslationClientLibraryFactory.Create(settingsRepository, episerverEnvironment));
            return new DocumentImporter(apiManager, ItemImporterFactory.Create());
        }

        protected override IProjectFieldsRepository CreateProjectFieldsRepository()
        {
            return ProjectFieldsRepositoryFactory.Create();
        }

        protected override IUserManager CreateUserManager()
        {
            return new EpiUserManager();
        }

        protected override IEnumerable<IPostReimportAction> GetPostReimportActions()
        {
            // PostReimportActionsFactoryFactory builds a factory, and that factory's GetActions
            // yields the actions to run after a reimport.
            return PostReimportActionsFactoryFactory.Create().GetActions();
        }
    }
}
