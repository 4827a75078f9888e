/*
 * Immutable pair of a basket's item count and its language, both fixed once by the constructor.
 */
namespace AldaLio.Connectors.EpiServer.Basket
{
    public class BasketBriefDetails
    {
        public BasketBriefDetails(int itemsCount, string basketLanguage)
        {
            this.ItemsCount = itemsCount;
            this.BasketLanguage = basketLanguage;
        }

        public int ItemsCount { get; private set; }

        public string BasketLanguage { get; private set; }
    }
}
