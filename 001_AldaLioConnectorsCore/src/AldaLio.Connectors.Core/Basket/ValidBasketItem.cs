namespace AldaLio.Connectors.Core.Basket
{
    /// <summary>
    /// An item whose document has been validated for import into the CMS without errors.
    /// </summary>
    public class ValidBasketItem : BasketItem, IValidBasketItem
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="ValidBasketItem"/> class.
        /// </summary>
        /// <param name="basketItem">The uploaded basket item.</param>
        public ValidBasketItem(IUploadedBasketItem basketItem)
            : base(basketItem)
        {
            // The upload results are carried over so the document ID, field descriptions and word
            // count survive the move to the valid state. The descriptions collection is shared by
            // reference rather than copied.
            this.DocumentId = basketItem.DocumentId;
            this.ExportedFieldDescriptions = basketItem.ExportedFieldDescriptions;
            this.WordCount = basketItem.WordCount;
        }

        /// <summary>
        /// Gets the document ID.
        /// </summary>
        public int DocumentId { get; }

        /// <summary>
        /// Gets the field descriptions. May contain nulls.
        /// </summary>
        public System.Collections.Generic.IReadOnlyCollection<Fields.ExportedFieldDescription> ExportedFieldDescriptions { get; }

        /// <summary>
        /// Gets the word count.
        /// </summary>
        public int WordCount { get; }
    }
}
