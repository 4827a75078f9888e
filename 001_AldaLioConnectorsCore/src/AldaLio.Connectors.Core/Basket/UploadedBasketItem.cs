namespace AldaLio.Connectors.Core.Basket
{
    using System.Collections.Generic;
    using AldaLio.Connectors.Core.Fields;

    /// <summary>
    /// Represents an item in the basket that has been uploaded to the TMS for analysis, but not yet validated.
    /// </summary>
    public class UploadedBasketItem : BasketItem, IUploadedBasketItem
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="UploadedBasketItem"/> class.
        /// </summary>
        /// <param name="basketItem">The basket item.</param>
        /// <param name="documentId">The document ID.</param>
        /// <param name="descriptions">The field descriptions. May contain nulls.</param>
        /// <param name="wordCount">The word count.</param>
        public UploadedBasketItem(IBasketItem basketItem, int documentId, IEnumerable<ExportedFieldDescription> descriptions, int wordCount)
            : base(basketItem)
        {
            // This document ID from the TMS upload is carried over unchanged when the item later
            // becomes a ValidBasketItem.
            this.DocumentId = documentId;
            // The descriptions are exposed as a read-only collection whose entries may be null, so
            // anything reading them must check each entry before use.
            this.ExportedFieldDescriptions = descriptions.ReadOnly();
            this.WordCount = wordCount;
        }

        /// <summary>
        /// Gets the document ID.
        /// </summary>
        public int DocumentId { get; }

        /// <summary>
        /// Gets the field descriptions. May contain nulls.
        /// </summary>
        public IReadOnlyCollection<ExportedFieldDescription> ExportedFieldDescriptions { get; }

        /// <summary>
        /// Gets the word count.
        /// </summary>
        public int WordCount { get; }
    }
}
