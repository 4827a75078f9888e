namespace AldaLio.Connectors.Core.Basket.Validation.Batched
{
    using System.Collections.Generic;
    using System.Linq;
    using System.Threading.Tasks;
    using AldaLio.Connectors.Core.Exceptions;
    using AldaLio.Connectors.Core.Repository;

    /// <summary>
    /// Responsible for validating one batch of items.
    /// </summary>
    internal class BatchValidator : IItemBatchProcessor
    {
        /// <summary>
        /// The validation strategy.
        /// </summary>
        private readonly IBasketItemValidationStrategy itemValidationStrategy;

        /// <summary>
        /// The <see cref="log"/> instance for logging purposes.
        /// </summary>
        private readonly ILog log;
        /// <summary>
        /// Used to check that the item still exists before any TMS work is done for it.
        /// </summary>
        private readonly IItemRepository itemRepository;

        /// <summary>
        /// Initializes a new instance of the <see cref="BatchValidator"/> class.
        /// </summary>
        /// <param name="itemValidationStrategy">The item validation strategy.</param>
        /// <param name="log">The <see cref="ILog"/> instance for logging purposes.</param>
        /// <param name="itemRepository">The item repository</param>
        public BatchValidator(IBasketItemValidationStrategy itemValidationStrategy, ILog log, IItemRepository itemRepository)
        {
            this.itemValidationStrategy = itemValidationStrategy;
            this.log = log;
            this.itemRepository = itemRepository;
        }

        /// <summary>
        /// Processes items in a given basket.
        /// </summary>
        /// <param name="batch">The batch to process.</param>
        /// <returns>An updated basket item with validation information.</returns>
        public async Task<IReadOnlyCollection<IBasketItem>> Process(IReadOnlyCollection<IBasketItem> batch)
            => await Task.WhenAll(batch.Select(Process).ToArray());

        /// <summary>
        /// Validates an item and resolves connection to the TMS.
        /// </summary>
        /// <param name="item">The item to validate</param>
        /// <returns>An updated basket item with validation information.</returns>
        private async Task<IBasketItem> Process(IBasketItem item)
        {
            try
            {
                // An item missing from the repository is marked invalid without contacting the
                // TMS, which makes it final so it is never picked again.
                if (this.itemRepository.GetItem(item.Id, item.Language, item.Version) == null)
                {
                    return new InvalidBasketItem(item, "The item no longer exists.");
                }

                return await this.itemValidationStrategy.Validate(item);
            }
            catch (RecoverableConnectorException exception)
            {
                // The item is returned in its current state, so it stays non-final and is picked
                // up again by a later batch.
                this.log.Warning($"A recoverable error occurred for basket item \"{item?.Name}\" ({item?.Id}). The action will be retried.", exception);
                return item;
            }
            catch (System.Exception exception)
            {
                // Any other failure turns the item invalid, with the exception message as the
                // reason. That state is final, so the item is not retried.
                this.log.Error($"An unexpected error occurred while processing basket item \"{item?.Name}\" ({item?.Id}).", exception);
                return new InvalidBasketItem(item, exception.Message);
            }
        }
    }
}
