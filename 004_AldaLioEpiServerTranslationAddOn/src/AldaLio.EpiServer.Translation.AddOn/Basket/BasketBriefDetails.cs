namespace AldaLio.EpiServer.Translation.AddOn.Basket
{
    /// <summary>
    /// Provides brief data about the basket's contents
    /// </summary>
    public class BasketBriefDetails
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="BasketBriefDetails"/> class.
        /// </summary>
        /// <param name="itemsCount">Number of items in the basket</param>
        /// <param name="basketLanguage">The language of the basket</param>
        public BasketBriefDetails(int itemsCount, string basketLanguage)
        {
            ItemsCount = itemsCount;
            BasketLanguage = basketLanguage;
        }

        /// <summary>
        /// Number of items in the basket
        /// </summary>
        public int ItemsCount { get; private set; }

        /// <summary>
        /// The language of the basket
        /// </summary>
        public string BasketLanguage { get; private set; }
    }
}
