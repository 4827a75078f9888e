namespace AldaLio.Connectors.EpiServer.Basket
{
    using AldaLio.Connectors.Core.BasketTree;

    public class BasketStateInfo
    {
        /// <summary>
        /// The three counts are set independently, and this class does not check that the valid and
        /// invalid counts add up to the total.
        /// </summary>
        public int ValidDocumentCount { get; set; }

        public int TotalDocumentCount { get; set; }

        public int InvalidDocumentCount { get; set; }

        /// <summary>
        /// Gets or sets a value indicating whether the service is available.
        /// </summary>
        public bool IsServiceAvaliable { get; set; }

        /// <summary>
        /// Gets or sets the root of the tree of items that need translation.
        /// </summary>
        public BasketTreeItem RootItem { get; set; }

        /// <summary>
        /// Gets or sets a value indicating whether this instance has the correct language mapping to be sent to the service.
        /// </summary>
        public bool HasLanguageMapping { get; set; }
    }
}
