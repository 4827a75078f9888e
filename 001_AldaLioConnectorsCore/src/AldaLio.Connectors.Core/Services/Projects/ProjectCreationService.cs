/*
 * Turns a user's checkout request into a project. The three public entry points differ only in
 * request type, log text and the demo flag; all of them funnel into ExecuteProjectCreation. That
 * method first trims the current user's basket to the requested, selected items. It then maps the
 * request to checkout metadata and hands both to a fresh ProjectCreateCommand. The command is
 * built from the injected repositories and factories. Failures are logged and rethrown, so callers
 * still see them.
 */
using AldaLio.Connectors.Core.Api;
using AldaLio.Connectors.Core.Basket;
using AldaLio.Connectors.Core.ErrorMessages;
using AldaLio.Connectors.Core.Commands;
using AldaLio.Connectors.Core.Ids;
using AldaLio.Connectors.Core.Project;
using AldaLio.Connectors.Core.Repository;
using AldaLio.Connectors.Core.Services.Response;
using System;
using System.Linq;
using System.Threading.Tasks;

namespace AldaLio.Connectors.Core.Services.Projects
{
    public class ProjectCreationService
    {
        private readonly IApiManager apiManager;
        private readonly ICheckoutMetadataRepository checkoutMetadataRepository;
        private readonly ITemporaryProjectFactory temporaryProjectFactory;
        private readonly ICurrentUserBasketRepository basketRepository;
        private readonly ICheckoutMetadataMapper checkoutMetadataMapper;
        private readonly IProjectRepository projectRepository;
        private readonly IProjectFieldsRepository projectFieldsRepository;
        private readonly IItemIdParser itemIdParser;
        private readonly IAssignmentFactory assignmentFactory;
        private readonly IDocumentOrderingStrategy documentOrderingStrategy;
        public ProjectCreationService(
            IApiManager apiManager,
            ICheckoutMetadataRepository checkoutMetadataRepository,
            ITemporaryProjectFactory temporaryProjectFactory,
            ICurrentUserBasketRepository basketRepository,
            ICheckoutMetadataMapper checkoutMetadataMapper,
            IProjectRepository projectRepository,
            IProjectFieldsRepository projectFieldsRepository,
            IItemIdParser itemIdParser,
            IAssignmentFactory assignmentFactory,
            IDocumentOrderingStrategy documentOrderingStrategy)
        {
            this.apiManager = apiManager;
            this.checkoutMetadataRepository = checkoutMetadataRepository;
            this.temporaryProjectFactory = temporaryProjectFactory;
            this.basketRepository = basketRepository;
            this.checkoutMetadataMapper = checkoutMetadataMapper;
            this.projectRepository = projectRepository;
            this.projectFieldsRepository = projectFieldsRepository;
            this.itemIdParser = itemIdParser;
            this.assignmentFactory = assignmentFactory;
            this.documentOrderingStrategy = documentOrderingStrategy;
        }

        /// <summary>
        /// Logs any creation failure with a generic message and rethrows it unchanged, so the web
        /// layer still sees the error.
        /// </summary>
        public void CreateProject(ProjectCreationRequest creationRequest)
        {
            try
            {
                this.ExecuteProjectCreation(creationRequest);
            }
            catch (Exception ex)
            {
                ConnectorContext.Log.Error("Error during project creation.", ex);
                throw;
            }
        }

        /// <summary>
        /// Same flow as CreateProject, but passes isDemoProject as true to the command.
        /// </summary>
        public void CreateDemoProject(DemoProjectCreationRequest creationRequest)
        {
            try
            {
                this.ExecuteProjectCreation(creationRequest, isDemoProject: true);
            }
            catch (Exception ex)
            {
                ConnectorContext.Log.Error("Error during demo project creation.", ex);
                throw;
            }
        }

        /// <summary>
        /// Shares the plain creation path and log message; only the request type differs.
        /// </summary>
        public void CreateRawMachineTranslationProject(RawMachineTranslationProjectCreationRequest creationRequest)
        {
            try
            {
                this.ExecuteProjectCreation(creationRequest);
            }
            catch (Exception ex)
            {
                ConnectorContext.Log.Error("Error during project creation.", ex);
                throw;
            }
        }

        /// <summary>
        /// Blocks the calling thread until the async creation finishes. Running it through Task.Run
        /// keeps the awaits off the caller's synchronization context. GetAwaiter().GetResult()
        /// rethrows the original exception rather than an AggregateException, so the callers' catch
        /// blocks log the real failure.
        /// </summary>
        private void ExecuteProjectCreation(BasicProjectCreationRequest request, bool isDemoProject = false)
        {
            Task.Run(async () =>
            {
                // The basket is pruned before metadata mapping and command execution, so the
                // command only sees items the user kept.
                IBasket basket = this.basketRepository.UpdateUserBasket(
                    userBasket => this.RemoveItemsNotSelectedByUser(request, userBasket));

                ICheckoutMetadata checkoutMetadata = this.checkoutMetadataMapper.From(request);
                await this.CreateCommand().ExecuteAsync(basket, checkoutMetadata, isDemoProject);
            }).GetAwaiter().GetResult();
        }

        /// <summary>
        /// A new command is built per request; the service's own fields carry no state between
        /// calls.
        /// </summary>
        private ProjectCreateCommand CreateCommand()
        {
            return new ProjectCreateCommand(
                apiManager,
                this.projectRepository,
                this.projectFieldsRepository,
                this.checkoutMetadataRepository,
                this.temporaryProjectFactory,
                this.assignmentFactory,
                this.basketRepository,
                this.documentOrderingStrategy);
        }

        /// <summary>
        /// Removes every basket item that is either missing from the request's parsed item ids or
        /// not marked selected. For example, with basket A (selected), B (selected), C (unselected)
        /// and request items A and C, B and C are removed and only A remains. An empty request item
        /// list removes everything.
        /// </summary>
        private void RemoveItemsNotSelectedByUser(BasicProjectCreationRequest request, IBasket basket)
        {
            // Request items are parsed into the same id type used by basket items so the Contains
            // comparison below can match them.
            var itemsIds = request.Items.Select(itemIdParser.Parse);
            var itemsNotSelected = basket.Items
                .Where(i => !itemsIds.Contains(i.Id) || !i.IsSelected)
                .Select(i => i.Id);
            basket.RemoveItems(itemsNotSelected);
        }
    }
}
