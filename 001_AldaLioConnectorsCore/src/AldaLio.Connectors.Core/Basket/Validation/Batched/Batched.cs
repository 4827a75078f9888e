namespace AldaLio.Connectors.Core.Basket.Validation.Batched
{
    using System.Collections.Generic;
    using System.Linq;
    using System.Threading.Tasks;
    using AldaLio.Connectors.Core.Repository;

    /// <summary>
    /// Represents how validation is done on basket items.
    /// </summary>
    public class Batched : IBasketValidationStrategy
    {
        /// <summary>
        /// The basket validation configuration.
        /// </summary>
        private readonly IBatchedValidationConfiguration configuration;

        /// <summary>
        /// The item batch processor.
        /// </summary>
        private readonly IItemBatchProcessor batchProcessor;

        /// <summary>
        /// Initializes a new instance of the <see cref="Batched"/> class.
        /// </summary>
        /// <param name="configuration">The configuration.</param>
        /// <param name="itemValidationStrategy">The item validation strategy.</param>
        /// <param name="itemRepository">The item repository.</param>
        public Batched(IBatchedValidationConfiguration configuration, IBasketItemValidationStrategy itemValidationStrategy, IItemRepository itemRepository)
            : this(configuration, new BatchValidator(itemValidationStrategy, ConnectorContext.Log, itemRepository))
        {
        }

        /// <summary>
        /// Internal testing constructor.
        /// </summary>
        /// <param name="configuration">The configuration.</param>
        /// <param name="batchProcessor">The batch validator.</param>
        internal Batched(IBatchedValidationConfiguration configuration, IItemBatchProcessor batchProcessor)
        {
            // This constructor takes the batch processor directly, so a substitute can be supplied
            // in tests.
            this.configuration = configuration;
            this.batchProcessor = batchProcessor;
        }

        /// <summary>
        /// Validates the item in a given basket.
        /// </summary>
        /// <param name="items">The basket items.</param>
        /// <returns>An updated basket item with validation information.</returns>
        public async Task<IReadOnlyCollection<IBasketItem>> Validate(IReadOnlyCollection<IBasketItem> items)
        {
            // Only one batch is handled per call. With a BatchSize of 10 and 25 pending items, the
            // first 10 in basket order are processed and the other 15 wait for later runs.
            var batch = this.GetNextBatch(items);

            // Only the items in the batch are returned, not the whole basket. Callers merge them
            // back into the stored basket.
            return await this.batchProcessor.Process(batch);
        }

        /// <summary>
        /// Gets the next batch of items to validate.
        /// </summary>
        /// <param name="items">All the items to validate.</param>
        /// <returns>A batch.</returns>
        private IReadOnlyCollection<IBasketItem> GetNextBatch(IEnumerable<IBasketItem> items)
        {
            // Valid and invalid items are skipped, so repeated runs work through the pending items
            // until none remain. A BatchSize of zero or less selects nothing.
            return items
                .Where(i => !IsInFinalState(i))
                .Take(this.configuration.BatchSize)
                .ToList();
        }

        /// <summary>
        /// Determines if the given item is in one of the final on of <see cref="ValidBasketItem"/> or <see cref="InvalidBasketItem"/> states.
        /// </summary>
        /// <param name="item">The item.</param>
        /// <returns>True if in one of the given states.</returns>
        private static bool IsInFinalState(IBasketItem item)
            => item is IValidBasketItem || item is IInvalidBasketItem;
    }
}
