namespace AldaLio.Connectors.Core.Basket.Validation.Batched
{
    using System.Threading.Tasks;
    using AldaLio.Connectors.Core.Api;

    /// <summary>
    /// A basket item validation strategy that validates all steps at once.
    /// </summary>
    public class AllStepsAtOnce : IBasketItemValidationStrategy
    {
        /// <summary>
        /// The item uploader.
        /// </summary>
        private readonly IItemUploader itemUploader;

        /// <summary>
        /// The item validator.
        /// </summary>
        private readonly IItemValidator itemValidator;

        /// <summary>
        /// Initializes a new instance of the <see cref="AllStepsAtOnce"/> class.
        /// </summary>
        /// <param name="itemUploader">Item uploader.</param>
        /// <param name="itemValidator">Item Validator.</param>
        public AllStepsAtOnce(IItemUploader itemUploader, IItemValidator itemValidator)
        {
            this.itemUploader = itemUploader;
            this.itemValidator = itemValidator;
        }

        /// <summary>
        /// Validates a <see cref="IBasketItem"/> where all the steps to create an import document is performed in one step.
        /// </summary>
        /// <param name="item">The basket item.</param>
        /// <returns>A base item warped with the validation result.</returns>
        public async Task<IBasketItem> Validate(IBasketItem item)
        {
            // Both checks run in sequence. If the upload returns an uploaded item, that item is
            // validated within the same call.
            if (item is INonUploadedBasketItem uploadedBasketItem)
            {
                item = await this.itemUploader.Upload(uploadedBasketItem);
            }

            if (item is IUploadedBasketItem validatedBasketItem)
            {
                item = await this.itemValidator.Validate(validatedBasketItem);
            }

            // Items already valid or invalid, and any upload result that is not an uploaded item,
            // are returned unchanged.
            return item;
        }
    }
}
