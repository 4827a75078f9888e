using System;
using System.Threading.Tasks;
using AldaLio.Connectors.Core.Api;
using AldaLio.Connectors.Core.Basket;
using AldaLio.Connectors.Core.Project;
using AldaLio.Connectors.Core.Repository;

namespace AldaLio.Connectors.Core.Commands
{
    /// <summary>
    /// Command for creating a project based on a basket.
    /// </summary>
    public class ProjectCreateCommand
    {
        private readonly ITemporaryProjectFactory projectFactory;
        private readonly IApiManager apiManager;
        private readonly IProjectRepository projectRepository;
        private readonly IProjectFieldsRepository projectFieldsRepository;
        private readonly ICheckoutMetadataRepository checkoutMetadataRepository;
        private readonly IAssignmentFactory assignmentFactory;
        private readonly ICurrentUserBasketRepository basketRepository;
        private readonly IDocumentOrderingStrategy documentOrderingStrategy;

        /// <summary>
        /// Initializes a new instance of the <see cref="ProjectCreateCommand"/> class.
        /// </summary>
        /// <param name="apiManager">The API manager.</param>
        /// <param name="projectRepository">The project repository.</param>
        /// <param name="projectFieldsRepository">The project fields repository.</param>
        /// <param name="checkoutMetadataRepository">The checkout metadata repository.</param>
        /// <param name="temporaryProjectFactory">The temporary project factory.</param>
        /// <param name="assignmentFactory">The assignment factory.</param>
        /// <param name="basketRepository">The basket repository.</param>
        public ProjectCreateCommand(IApiManager apiManager, IProjectRepository projectRepository, IProjectFieldsRepository projectFieldsRepository, ICheckoutMetadataRepository checkoutMetadataRepository, ITemporaryProjectFactory temporaryProjectFactory, IAssignmentFactory assignmentFactory, ICurrentUserBasketRepository basketRepository, IDocumentOrderingStrategy documentOrderingStrategy)
        {
			this.apiManager = apiManager;
            this.projectRepository = projectRepository;
            this.projectFieldsRepository = projectFieldsRepository;
            this.checkoutMetadataRepository = checkoutMetadataRepository;
            this.assignmentFactory = assignmentFactory;
            this.basketRepository = basketRepository;
            this.documentOrderingStrategy = documentOrderingStrategy;
            projectFactory = temporaryProjectFactory;
        }

        /// <summary>
        /// Executes the command on the specified basket, asynchronously.
        /// </summary>
        /// <param name="basket">The basket.</param>
        /// <param name="metadata">The metadata.</param>
        /// <param name="demoMode">True, if this project should be created on the demo API.</param>
        public async Task ExecuteAsync(IBasket basket, ICheckoutMetadata metadata, bool demoMode)
        {
            // The metadata is deleted before anything else. If project creation throws, the
            // metadata is already gone while the basket still holds its items.
            checkoutMetadataRepository.DeleteMetadataOf(metadata.Owner);
            var projects = await projectFactory.CreateTemporaryProject(basket, metadata, apiManager, demoMode);

            foreach (var temporaryProject in projects)
            {
                // Projects are saved before the basket is cleared and before their creation
                // starts.
                projectRepository.SaveTemporaryProject(temporaryProject);
            }

            // For a Basket this also deletes the owner's checkout metadata again.
            basket.ClearAllItems();

            // The emptied basket is saved, so a later load does not bring the items back.
            basketRepository.SaveBasket(basket);

            foreach (var temporaryProject in projects)
            {
                var p = temporaryProject;
                // Not awaited. ExecuteAsync returns before the projects are created, and failures
                // in StartProjectCreationAsync do not reach the caller.
                Task.Run(() =>
                    p.StartProjectCreationAsync(projectRepository, projectFieldsRepository, apiManager, assignmentFactory, documentOrderingStrategy));
            }
        }
    }
}
