using AldaLio.Connectors.Core.BasketTree;

namespace AldaLio.EpiServer.Translation.AddOn.Basket
{
    /// <summary>
    /// Class holding info for the status of the basket useful for UI display.
    /// </summary>
    public class BasketStateInfo
    {
        /// <summary>
        /// Gets or sets the valid documents.
        /// </summary>
        /// <value>
        /// The valid documents.
        /// </value>
        public int ValidDocumentCount { get; set; }

        /// <summary>
        /// Gets or sets the amount of documents in basket.
        /// </summary>
        /// <value>
        /// The amount of documents in basket.
        /// </value>
        public int TotalDocumentCount { get; set; }

        /// <summary>
        /// Gets or sets the invalid document count.
        /// </summary>
        /// <value>
        /// The invalid document count.
        /// </value>
        public int InvalidDocumentCount { get; set; }

        /// <summary>
        /// Gets or sets a value indicating whether Translation Service is avaliable.
        /// </summary>
        /// <value>
        /// <c>true</c> if Translation Service is avaliable; otherwise, <c>false</c>.
        /// </value>
        public bool IsServiceAvaliable { get; set; }

        /// <summary>
        /// Gets or sets the root item.
        /// </summary>
        /// <value>
        /// The root item.
        /// </value>
        public BasketTreeItem RootItem { get; set; }

        /// <summary>
        /// Gets or sets a value indicating whether there are mappings for the basket language.
        /// </summary>
        /// <value>
        ///   <c>true</c> if [has language mapping]; otherwise, <c>false</c>.
        /// </value>
        public bool HasLanguageMapping { get; set; }
    }
}
