/*
 * Supplies the EPiServer implementations that the shared PureDiWebServiceFactory base requests
 * through its overridable Create methods, so the base can wire each web service by hand without a
 * container. Most methods either call a static factory's Create or construct an EPiServer class
 * directly. Platform services such as ILanguageBranchRepository and the page and block content
 * type repositories come through GetInstance, which builds a new EpiserverServiceLocator on every
 * call. Several methods call other Create methods, and this class stores none of their results, so
 * whether instances are shared depends only on those factories. For example,
 * CreateSmartAddQueryFactory creates one project, content and settings repository and passes the
 * same ones to all three of its queries.
 */
using System.Collections.Generic;
using AldaLio.Connectors.Core;
using AldaLio.Connectors.Core.Basket;
using AldaLio.Connectors.Core.Fields;
using AldaLio.Connectors.Core.HtmlPreview;
using AldaLio.Connectors.Core.Project;
using AldaLio.Connectors.Core.Repository;
using AldaLio.Connectors.Core.Services;
using AldaLio.Connectors.Core.Services.Basket;
using AldaLio.Connectors.Core.Services.Projects;
using AldaLio.Connectors.Core.Services.Settings;
using AldaLio.Connectors.Core.Services.TranslationTree;
using AldaLio.Connectors.Core.Settings;
using AldaLio.Connectors.Core.SmartAdd;
using AldaLio.Connectors.EpiServer.Basket;
using AldaLio.Connectors.EpiServer.Fields;
using AldaLio.Connectors.EpiServer.HtmlPreview;
using AldaLio.Connectors.EpiServer.Repository;
using AldaLio.Connectors.EpiServer.Settings.Api;
using AldaLio.Connectors.EpiServer.SmartAdd;
using AldaLio.Connectors.EpiServer.Strategies.Transaction;
using EPiServer.DataAbstraction;
using AldaLio.Connectors.EpiServer.Services.EpiserverTranslationTree;

namespace AldaLio.Connectors.EpiServer.Services
{
    internal class EpiserverPureDiWebServiceFactory : PureDiWebServiceFactory
    {
        #region Repositories
        protected override IProjectRepository CreateProjectRepository()
        {
            return ProjectRepositoryFactory.Create();
        }
        #endregion

        #region Repositories
        protected override IDocumentPathResolver CreateDocumentPathResolver()
        {
            return DocumentPathResolverFactory.Create();
        }

        protected override ILanguageDisplayNameResolver CreateLanguageDisplayNameResolver()
        {
            // The language branch repository is resolved from the platform through GetInstance
            // each time this method runs.
            return new EpiserverLanguageDisplayNameResolver(
                GetInstance<ILanguageBranchRepository>());
        }

        protected override IConnectorSettingsRepository CreateSettingsRepository()
        {
            return ConnectorSettingsRepositoryFactory.Create();
        }

        protected override IConnectorEnvironment CreateConnectorEnvironment()
        {
            return new EpiserverEnvironment();
        }

        protected override ICheckoutMetadataRepository CreateCheckoutMetadataRepository()
        {
            return CheckoutMetadataRepositoryFactory.Create();
        }

        protected override ICurrentUserBasketRepository CreateBasketRepository()
        {
            return CurrentUserBasketRepositoryFactory.Create();
        }

        protected override IProjectFieldsRepository CreateProjectFieldsRepository()
        {
            return ProjectFieldsRepositoryFactory.Create();
        }

        protected override IUserManager CreateUserManager()
        {
            return new EpiUserManager();
        }

        protected override IItemIdParser CreateIdParser()
        {
            return new EpiItemIdParser();
        }
        #endregion

        protected override IAssignmentFactory CreateAssignmentFactory()
        {
            return AssignmentFactoryFactory.Create();
        }

        protected override IDocumentImporter CreateDocumentImporter()
        {
            // CreateApiManager is not overridden here, so the importer gets whatever manager the
            // base factory produces, paired with the item importer from ItemImporterFactory.
            return new DocumentImporter(
                CreateApiManager(),
                ItemImporterFactory.Create());
        }

        protected override IEnumerable<IPostReimportAction> GetPostReimportActions()
        {
            // The set of post-reimport actions is decided entirely by the actions factory that
            // PostReimportActionsFactoryFactory returns.
            return PostReimportActionsFactoryFactory.Create().GetActions();
        }

        protected override IBasketTreeBuilder CreateTemporaryBasketTreeBuilder()
        {
            // Unlike the item factory in CreateBasketTreeBuilder, the temporary basket's item
            // factory also takes a basket item error mapper. That mapper is the only difference
            // between the two builders.
            var itemFactory = new TemporaryBasketTreeItemFactory(
                CreateImageManager(),
                CreateDocumentPathResolver(),
                CreateBasketItemErrorMapper());

            return new BasketTreeBuilder(CreateBasketTreeItem(), itemFactory);
        }

        protected override IBasketTreeItem CreateBasketTreeItem()
        {
            return new EpiBasketTreeItem(ContentRepositoryFactory.Create());
        }

        protected override IImageManager CreateImageManager()
        {
            return new EpiImageManager();
        }

        protected override IBasketTreeBuilder CreateBasketTreeBuilder()
        {
            // Uses the same root item, image manager and path resolver as the temporary builder,
            // but with an item factory that takes no error mapper.
            return new BasketTreeBuilder(
                CreateBasketTreeItem(),
                new BasketTreeItemFactory(
                    CreateImageManager(),
                    CreateDocumentPathResolver()));
        }

        protected override IAddToBasket CreateAddToBasket()
        {
            // Builds the add-to-basket operation from the temporary basket repository and the
            // basket commit command, both created by base factory methods.
            return new EpiAddToBasket(
                CreateTemporaryBasketRepository(),
                CreateBasketCommitCommand());
        }

        protected override ILanguageRepository CreateLanguageRepository()
        {
            return new EpiserverLanguageRepository(GetInstance<ILanguageBranchRepository>());
        }

        protected override ISettingsMapper CreateSettingsMapper()
        {
            return new EpiserverSettingsMapper();
        }

        protected override ITranslationTreesFactory CreateTranslationTreesFactory()
        {
            return new EpiserverTranslationTreeFactory(
                CreateContentTypeTree(),
                CreateContentTypeRepository());
        }

        protected override SmartAddQueryFactory CreateSmartAddQueryFactory()
        {
            // The project, content and settings repositories are created once here and handed to
            // every query below, so all three queries read through the same instances.
            var projectRepository = CreateProjectRepository();
            var contentRepository = ContentRepositoryFactory.Create();
            var settingRepository = CreateSettingsRepository();
            var itemIdComparer = ItemIdEqualityComparerFactory.Create();
            // ItemWithDescendants wraps this WithRelatedItems instance, and the first two queries
            // receive that wrapped chain. The project items query instead takes the content and
            // settings repositories directly, along with a ProjectReCreateDataExtractor.
            var item = new WithRelatedItems(
                contentRepository,
                settingRepository,
                CreateFieldFactory());
            var itemWithDescendants = new ItemWithDescendants(contentRepository, item);

            var missingInTargetLanguageQuery = new ItemsMissingInTargetLanguage(
                projectRepository,
                itemIdComparer,
                itemWithDescendants,
                contentRepository);

            var changedItemsQuery = new ChangedItems(
                projectRepository,
                itemIdComparer,
                itemWithDescendants,
                contentRepository);

            var projectItemsQuery = new ProjectItems(
                projectRepository,
                itemIdComparer,
                contentRepository,
                settingRepository,
                new ProjectReCreateDataExtractor(projectRepository));

            // The three queries are passed as an IQuery array in this order: missing in target
            // language, changed items, then project items.
            return new SmartAddQueryFactory(new IQuery[]
            {
                missingInTargetLanguageQuery,
                changedItemsQuery,
                projectItemsQuery
            });
        }

        protected override TemporaryBasketFactory CreateTemporaryBasketFactory()
        {
            return TemporaryBasketFactoryFactory.Create();
        }

        protected override IFieldFactory CreateFieldFactory()
        {
            return FieldFactoryFactory.Create();
        }

        private static IEpiserverContentTypeTree CreateContentTypeTree()
        {
            return new EpiserverContentTypeTree();
        }

        private static IEpiserverContentTypeRepository CreateContentTypeRepository()
        {
            // Combines the platform's page type and block type repositories, each resolved
            // separately from the service locator.
            return new EpiserverContentTypeRepository(
                GetInstance<IContentTypeRepository<PageType>>(),
                GetInstance<IContentTypeRepository<BlockType>>());
        }

        protected override IItemRepository CreateItemRepository()
        {
            return ItemRepositoryFactory.Create();
        }

        /// <summary>
        /// Static so that the static helpers above can use it. Each call builds its own
        /// EpiserverServiceLocator and asks it for T.
        /// </summary>
        private static T GetInstance<T>()
        {
            var serviceLocator = new EpiserverServiceLocator();

            return serviceLocator.GetInstance<T>();
        }

        protected override IDocumentOrderingStrategy CreateDocumentOrderingStrategy()
        {
            // Keeps documents in the order they arrive, because the strategy applies no ordering
            // of its own.
            return new NoOrderingStrategy();
        }

        protected override IHtmlPreviewGeneratorFactory CreateHtmlPreviewGeneratorFactory()
        {
            return new EpiserverHtmlPreviewGeneratorFactory();
        }
    }
}
