/*
 * Hand-wired dependency injection: subclasses supply the platform-specific pieces through the
 * abstract Create methods, and the public Create methods assemble each web-facing service from
 * them. No container or cache is involved, so every call walks the construction graph again, and
 * one public method may call the same hook several times. The concrete helpers in this class
 * always construct new objects. Whether the abstract hooks return fresh or shared instances is
 * left to the subclass, so that choice decides whether services built here share state.
 */
using System.Collections.Generic;
using AldaLio.Connectors.Core.Api;
using AldaLio.Connectors.Core.Basket;
using AldaLio.Connectors.Core.Commands;
using AldaLio.Connectors.Core.Fields;
using AldaLio.Connectors.Core.HtmlPreview;
using AldaLio.Connectors.Core.Project;
using AldaLio.Connectors.Core.Repository;
using AldaLio.Connectors.Core.Services.CynevexItems;
using AldaLio.Connectors.Core.Services.Basket;
using AldaLio.Connectors.Core.Services.Items;
using AldaLio.Connectors.Core.Services.Languages;
using AldaLio.Connectors.Core.Services.PlatformAccess;
using AldaLio.Connectors.Core.Services.Projects;
using AldaLio.Connectors.Core.Services.Settings;
using AldaLio.Connectors.Core.Services.SmartAdd;
using AldaLio.Connectors.Core.Services.TranslationTree;
using AldaLio.Connectors.Core.Settings;
using AldaLio.Connectors.Core.SmartAdd;

namespace AldaLio.Connectors.Core.Services
{
   public abstract class PureDiWebServiceFactory
   {
      /// <summary>
      /// Platform hooks implemented by the subclass; each is called again every time a service that
      /// needs it is assembled, not once per factory.
      /// </summary>
      protected abstract IProjectRepository CreateProjectRepository();

      protected abstract IDocumentPathResolver CreateDocumentPathResolver();

      protected abstract ILanguageDisplayNameResolver CreateLanguageDisplayNameResolver();

      protected abstract IConnectorSettingsRepository CreateSettingsRepository();

      protected abstract IConnectorEnvironment CreateConnectorEnvironment();

      protected abstract ICheckoutMetadataRepository CreateCheckoutMetadataRepository();

      protected abstract ICurrentUserBasketRepository CreateBasketRepository();

      protected abstract IProjectFieldsRepository CreateProjectFieldsRepository();

      protected abstract IUserManager CreateUserManager();

      protected abstract IItemIdParser CreateIdParser();

      protected abstract IAssignmentFactory CreateAssignmentFactory();

      protected abstract IDocumentImporter CreateDocumentImporter();

      /// <summary>
      /// The sequence is handed to ProjectReImportService as returned, without being materialized
      /// into a list here.
      /// </summary>
      protected abstract IEnumerable<IPostReimportAction> GetPostReimportActions();

      protected abstract IBasketTreeBuilder CreateTemporaryBasketTreeBuilder();

      protected abstract IAddToBasket CreateAddToBasket();

      protected abstract IBasketTreeItem CreateBasketTreeItem();

      protected abstract IImageManager CreateImageManager();

      protected abstract IBasketTreeBuilder CreateBasketTreeBuilder();

      protected abstract ILanguageRepository CreateLanguageRepository();

      protected abstract ISettingsMapper CreateSettingsMapper();

      protected abstract ITranslationTreesFactory CreateTranslationTreesFactory();

      protected abstract SmartAddQueryFactory CreateSmartAddQueryFactory();

      protected abstract TemporaryBasketFactory CreateTemporaryBasketFactory();

      protected abstract IItemRepository CreateItemRepository();

      protected abstract IDocumentOrderingStrategy CreateDocumentOrderingStrategy();

      protected abstract IHtmlPreviewGeneratorFactory CreateHtmlPreviewGeneratorFactory();

      protected abstract IFieldFactory CreateFieldFactory();

      protected IApiManager CreateApiManager()
      {
         // The client library is built from whatever settings repository and connector environment
         // the hooks return at this call, so each ApiManager gets its own pair.
         return new ApiManager(TranslationClientLibraryFactory.Create(CreateSettingsRepository(), CreateConnectorEnvironment()));
      }

      public ProjectsService CreateProjectsService()
      {
         return new ProjectsService(CreateProjectRepository(), CreateProjectMapper());
      }

      public ProjectCreationService CreateProjectCreationService()
      {
         // Calls made for one creation service: CreateApiManager twice (here and inside the
         // checkout metadata mapper), CreateCheckoutMetadataRepository twice, and
         // CreateSettingsRepository three times (once per ApiManager plus once for the mapper).
         return new ProjectCreationService(
            CreateApiManager(),
            CreateCheckoutMetadataRepository(),
            CreateTemporaryProjectFactory(),
            CreateBasketRepository(),
            CreateCheckoutMetadataMapper(),
            CreateProjectRepository(),
            CreateProjectFieldsRepository(),
            CreateIdParser(),
            CreateAssignmentFactory(),
            CreateDocumentOrderingStrategy());
      }

      public ProjectRestartService CreateProjectRestartService()
      {
         // Uses the same project and fields repository hooks as creation and reimport, but this
         // service receives results from its own calls to them.
         return new ProjectRestartService(
            CreateProjectRepository(),
            CreateProjectFieldsRepository(),
            CreateProjectMapper(),
            CreateApiManager(),
            CreateAssignmentFactory(),
            CreateDocumentOrderingStrategy());
      }

      public ProjectReImportService CreateProjectReimportService()
      {
         return new ProjectReImportService(
            CreateProjectRepository(),
            CreateProjectFieldsRepository(),
            CreateProjectMapper(),
            CreateDocumentImporter(),
            CreateUserManager(),
            GetPostReimportActions());
      }

      public CynevexItemsService CreateCynevexItemsService()
      {
         return new CynevexItemsService(CreateApiManager());
      }

      public BasketStateService CreateBasketStateService()
      {
         return new BasketStateService(CreateBasketRepository());
      }

      public CheckoutDataService CreateCheckoutDataService()
      {
         // Checkout data goes through the current-user wrapper built below, not through the raw
         // checkout metadata repository.
         return new CheckoutDataService(CreateCurrentCheckoutMetadataRepository(), CreateSettingsRepository());
      }

      public TemporaryBasketService CreateTemporaryBasketService()
      {
         return new TemporaryBasketService(
            CreateTemporaryBasketRepository(),
            CreateTemporaryBasketTreeBuilder(),
            CreateAddToBasket(),
            CreateHtmlPreviewGeneratorFactory(),
            new Configuration.WebConfigConfiguration());
      }

      public BasketService CreateBasketService()
      {
         return new BasketService(CreateBasketRepository(), CreateBasketTreeBuilder());
      }

      public LanguagesService CreateLanguagesService()
      {
         return new LanguagesService(CreateApiManager(), CreateLanguageRepository());
      }

      public PlatformAccessService CreatePlatformAccessService()
      {
         return new PlatformAccessService(CreateApiManager());
      }

      public SettingsService CreateSettingsService()
      {
         // Combines the subclass's settings mapper with the fixed ProjectSettingsMapper, which
         // appends the demo service entry to the service mappings.
         return new SettingsService(CreateSettingsRepository(), CreateSettingsMapper(), CreateProjectSettingsMapper(), CreateConnectorEnvironment());
      }

      public TranslationTreesService CreateTranslationSettingsService()
      {
         return new TranslationTreesService(CreateTranslationTreesFactory());
      }

      public SmartAddService CreateSmartAddService()
      {
         return new SmartAddService(
            CreateSmartAddQueryFactory(),
            CreateTemporaryBasketRepository(),
            CreateTemporaryBasketFactory(),
            CreateIdParser());
      }

      public ItemsService CreateItemsService()
      {
         return new ItemsService(CreateItemRepository(), CreateFieldFactory());
      }

      protected TemporaryBasketRepository CreateTemporaryBasketRepository()
      {
         // Built around whatever user manager the hook returns at call time.
         return new TemporaryBasketRepository(CreateUserManager());
      }

      protected ICurrentUserCheckoutMetadataRepository CreateCurrentCheckoutMetadataRepository()
      {
         // Wraps the subclass's checkout metadata repository together with a user manager; both
         // hooks are called again here.
         return new CurrentUserCheckoutMetadataRepository(CreateCheckoutMetadataRepository(), CreateUserManager());
      }

      protected BasketItemErrorMapper CreateBasketItemErrorMapper()
      {
         return new BasketItemErrorMapper();
      }

      private static IProjectSettingsMapper CreateProjectSettingsMapper()
      {
         return new ProjectSettingsMapper();
      }

      private IProjectMapper CreateProjectMapper()
      {
         // Mapper chain, innermost first: DocumentMapper uses the path resolver, AssignmentMapper
         // combines it with the language display name resolver, and ProjectMapper wraps the
         // assignment mapper.
         DocumentMapper documentMapper = new DocumentMapper(CreateDocumentPathResolver());
         return new ProjectMapper(new AssignmentMapper(CreateLanguageDisplayNameResolver(), documentMapper));
      }

      protected BasketCommitCommand CreateBasketCommitCommand()
      {
         // Logging comes from the static ConnectorContext rather than a hook, so it cannot be
         // replaced per factory.
         return new BasketCommitCommand(ConnectorContext.Log, CreateFieldFactory(), CreateBasketRepository());
      }

      private static ITemporaryProjectFactory CreateTemporaryProjectFactory()
      {
         return new TemporaryProjectFactory();
      }

      private ICheckoutMetadataMapper CreateCheckoutMetadataMapper()
      {
         return new CheckoutMetadataMapper(
            CreateUserManager(),
            CreateCheckoutMetadataRepository(),
            CreateSettingsRepository(),
            CreateApiManager());
      }
   }
}
