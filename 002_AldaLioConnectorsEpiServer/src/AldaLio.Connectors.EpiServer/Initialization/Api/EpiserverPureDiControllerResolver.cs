using EPiServer;
using EPiServer.Core;
using EPiServer.ServiceLocation;
using AldaLio.Connectors.Core.Api;
using AldaLio.Connectors.Core.Configuration;
using AldaLio.Connectors.Core.Project;
using AldaLio.Connectors.Core.Repository;
using AldaLio.Connectors.Core.Settings;
using AldaLio.Connectors.EpiServer.Repository;
using AldaLio.Connectors.Web.Api.Controllers.Projects;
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
            var epiContentRepository = GetEpiContentRepository();
            return new EpiProjectRepository(epiContentRepository);
        }
        
        protected override IDocumentPathResolver CreateDocumentPathResolver()
        {
            return new EpiserverDocumentPathResolver();
        }

        protected override ILanguageDisplayNameResolver CreateLanguageDisplayNameResolver()
        {
            return new EpiserverLanguageDisplayNameResolver();
        }
        
        protected override IDocumentImporter CreateDocumentImporter()
        {
            IConnectorSettingsRepository settingsRepository = new EpiConnectorSettingsRepository();
            var contentRepository = ServiceLocator.Current.GetInstance<IContentRepository>();
            var urlSegmentGenerator = new UrlSegmentGenerator();
            var connectionSettings = settingsRepository.GetConnectorSettings().ConnectionSettings;
            var episerverEnvironment = new EpiserverEnvironment();
            
            var apiManager = new ApiManager(connectionSettings, episerverEnvironment);
            var epiInstanceCreator = new EpiItemImporter(contentRepository, urlSegmentGenerator);
            var epiContentRepository = GetEpiContentRepository();
            var epiItemManager = new EpiItemManager(epiContentRepository);
            return new DocumentImporter(apiManager, epiInstanceCreator, epiItemManager);
        }
        
        private EpiContentRepository GetEpiContentRepository()
        {
            return new EpiContentRepository(ServiceLocator.Current.GetInstance<IContentLoader>(),
                ServiceLocator.Current.GetInstance<IContentVersionRepository>());
        }
    }
}
