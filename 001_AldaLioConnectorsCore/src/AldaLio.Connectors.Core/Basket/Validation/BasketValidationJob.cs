namespace AldaLio.Connectors.Core.Basket.Validation
{
    using System.Linq;
    using System.Threading.Tasks;
    using AldaLio.Connectors.Core.Repository;

    /// <summary>
    /// A job for validating all baskets.
    /// </summary>
    public class BasketValidationJob
    {
        /// <summary>
        /// The basket validation strategy.
        /// </summary>
        private readonly IBasketValidationStrategy validationStrategy;

        /// <summary>
        /// The basket repository.
        /// </summary>
        private readonly IBasketRepository basketRepository;

        /// <summary>
        /// The <see cref="log"/> instance for logging purposes.
        /// </summary>
        private readonly ILog log;

        /// <summary>
        /// Initializes a new instance of the <see cref="BasketValidationJob"/> class.
        /// </summary>
        /// <param name="validationStrategy">Validation strategy.</param>
        /// <param name="basketRepository">The basket repository.</param>
        /// <param name="log">The <see cref="ILog"/> instance for logging purposes.</param>
        public BasketValidationJob(IBasketValidationStrategy validationStrategy, IBasketRepository basketRepository, ILog log)
        {
            this.validationStrategy = validationStrategy;
            this.basketRepository = basketRepository;
            this.log = log;
        }

        /// <summary>
        /// Runs the basket validation job. Does not throw exceptions - errors are logged instead.
        /// </summary>
        public async Task Run()
        {
            try
            {
                this.log.Debug("Starting basket validation job...");

                // ToList starts validation of every basket at once, and WhenAll waits for all of
                // them. A fault in any basket surfaces here and is caught below.
                await Task.WhenAll(this.basketRepository.GetAllBaskets()
                    .Select(this.Validate)
                    .ToList());

                this.log.Debug("Basket validation job has finished.");
            }
            catch (System.Exception exception)
            {
                // All errors are logged and swallowed, so Run never throws to its scheduler.
                this.log.Error("An error occurred while running the basket validation job.", exception);
            }
        }

        /// <summary>
        /// Validates the basket at hand.
        /// </summary>
        /// <param name="basket">The basket.</param>
        /// <returns>A task representing the validation.</returns>
        private async Task Validate(IBasket basket)
        {
            var validatedItems = await this.validationStrategy.Validate(basket.Items);

            // When no items came back, the basket is neither reloaded nor saved.
            if (!validatedItems.Any())
            {
                return;
            }

            // The basket is read again by owner rather than saving the copy read at the start.
            // Changes stored while validation was running are therefore kept and only merged with
            // the results.
            basket = this.basketRepository.GetBasket(basket.Owner);
            basket.UpdateWith(validatedItems);

            this.basketRepository.SaveBasket(basket);
        }
    }
}
