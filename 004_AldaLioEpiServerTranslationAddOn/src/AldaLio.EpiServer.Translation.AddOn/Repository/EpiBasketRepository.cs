/*
 * Keeps each user's basket as one JSON record in the BasketEntity store, matched on the user's
 * login. GetBasket returns an empty basket when the user has no record. SaveBasket finds or
 * creates the record, replaces its whole item list and saves it.
 */
using System.Linq;
using EPiServer.Data.Dynamic;
using AldaLio.Connectors.Core;
using AldaLio.Connectors.Core.Basket;
using AldaLio.Connectors.Core.Repository;
using AldaLio.EpiServer.Translation.AddOn.Repository.Entities.Basket;

namespace AldaLio.EpiServer.Translation.AddOn.Repository
{
    public class EpiBasketRepository : IBasketRepository
    {
        public Basket GetBasket(User owner)
        {
            var basketStore = GetBasketStore();

            // When no record exists, the null-conditional chain falls back to an empty sequence,
            // so callers get an empty basket rather than null.
            var assetDtos = FindBasketEntity(owner, basketStore)?.DeserializeJson() ?? Enumerable.Empty<BasketItemDto>();

            return new Basket(owner, assetDtos.Select(dto => dto.ToBasketItem()), this);
        }

        private static DynamicDataStore GetBasketStore()
        {
            return DynamicDataStoreFactory.Instance.GetStore(typeof(BasketEntity));
        }

        private static BasketEntity FindBasketEntity(User owner, DynamicDataStore basketStore)
        {
            // If several records share a login, the first one the store yields is used and the
            // rest are ignored.
            return basketStore.Items<BasketEntity>().FirstOrDefault(e => e.Owner == owner.Login);
        }

        public void SaveBasket(Basket basket)
        {
            var basketStore = GetBasketStore();

            var entity = FindBasketEntity(basket.Owner, basketStore);
            if (entity == null)
            {
                entity = new BasketEntity();
                entity.Owner = basket.Owner.Login;
            }

            // Overwrites the stored JSON with the full current item list, so any item removed from
            // the basket disappears from storage.
            entity.UpdateJson(basket.Items.Select(BasketItemDto.FromBasketItem).ToArray());

            basketStore.Save(entity);
        }
    }
}
