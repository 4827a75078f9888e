namespace AldaLio.Connectors.Core.Basket.Validation.Batched
{
    using System.Threading.Tasks;
    using AldaLio.Connectors.Core.Api;

    /// <summary>
    /// A basket item validation strategy that validates one step at a time.
    /// </summary>
    public class OneStepAtATime : IBasketItemValidationStrategy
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
        /// Initializes a new instance of the <see cref="OneStepAtATime"/> class.
        /// </summary>
        /// <param name="itemUploader">Item uploader.</param>
        /// <param name="itemValidator">Item Validator.</param>
        public OneStepAtATime(IItemUploader itemUploader, IItemValidator itemValidator)
        {
            this.itemUploader = itemUploader;
            this.itemValidator = itemValidator;
        }

        /// <summary>
        /// Validates based on the state of the item. One step is executed at the time (upload or validate).
        /// </summary>
        /// <param name="item">The basket item.</param>
        /// <returns>A base item warped with the validation result.</returns>
        public async Task<IBasketItem> Validate(IBasketItem item)
        {
            // Exactly one step runs per call. A freshly uploaded item is returned in its uploaded,
            // non-final state and is validated only in a later batch.
            switch (item)
            {
                case INonUploadedBasketItem nonUploadedBasketItem:
                    return await this.itemUploader.Upload(nonUploadedBasketItem);
                case IUploadedBasketItem uploadedBasketItem:
                    return await this.itemValidator.Validate(uploadedBasketItem);
                // Valid, invalid and any other item types are returned unchanged.
                default:
                    return item;
            }
        }
    }
}
