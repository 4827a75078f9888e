/*
 * Stores each user's basket in the EPiServer dynamic data store as one entity per owner login,
 * with the items held as JSON. Reads turn that JSON into basket items and wrap them in a Basket
 * that shares the checkout metadata repository passed to the constructor. Saving finds or creates
 * the owner's entity, replaces its JSON with the current items and saves it. Every public method
 * opens its own store and disposes it before returning.
 */
using System.Collections.Generic;
using System.Linq;
using EPiServer.Data.Dynamic;
using AldaLio.Connectors.Core;
using AldaLio.Connectors.Core.Basket;
using AldaLio.Connectors.Core.Repository;
using AldaLio.Connectors.EpiServer.Repository.Entities.Basket;
using AldaLio.Connectors.EpiServer.Repository.Entities.CheckoutMetadata;

namespace AldaLio.Connectors.EpiServer.Repository
{
    internal class EpiBasketRepository : IBasketRepository
    {
        /// <summary>
        /// Handed to every Basket this repository builds; the repository does not call it itself.
        /// </summary>
        private readonly ICheckoutMetadataRepository checkoutMetadataRepository;

        public EpiBasketRepository(ICheckoutMetadataRepository checkoutMetadataRepository)
        {
            this.checkoutMetadataRepository = checkoutMetadataRepository;
        }

        public IBasket GetBasket(User owner)
        {
            using (var basketStore = GetBasketStore())
            {
                BasketEntity basketEntity = FindBasketEntity(owner, basketStore);

                // When the owner has no entity, the null entity becomes an empty basket rather
                // than null.
                return ToBasket(basketEntity, owner);
            }
        }

        public IReadOnlyCollection<IBasket> GetAllBaskets()
        {
            using (var basketStore = GetBasketStore())
            {
                // ToList runs the query and builds the baskets before the using block disposes the
                // store.
                return basketStore
                       .Items<BasketEntity>()
                       .Select(ToBasket)
                       .ToList();
            }
        }

        private IBasket ToBasket(BasketEntity basketEntity, User owner)
        {
            return new Core.Basket.Basket(owner, GetBasketItems(basketEntity), checkoutMetadataRepository);
        }

        private IBasket ToBasket(BasketEntity basketEntity)
        {
            // Baskets read in bulk know only the stored login, so the owner is rebuilt with an
            // empty string as its second value.
            return new Core.Basket.Basket(new User(basketEntity.Owner, string.Empty), GetBasketItems(basketEntity), checkoutMetadataRepository);
        }

        private static IReadOnlyCollection<BasketItem> GetBasketItems(BasketEntity basketEntity)
        {
            var basketItemDtos = basketEntity?.DeserializeJson();

            // A missing entity and a null deserialization result both give an empty list.
            return (basketItemDtos ?? Enumerable.Empty<BasketItemDto>())
                   .Select(dto => dto.ToBasketItem())
                   .ToList();
        }

        private static DynamicDataStore GetBasketStore()
        {
            return DynamicDataStoreFactory.Instance.GetStore(typeof(BasketEntity));
        }

        private static BasketEntity FindBasketEntity(User owner, DynamicDataStore basketStore)
        {
            // Owners are matched by login, and if several entities share one, the first found
            // wins.
            return basketStore.Items<BasketEntity>().FirstOrDefault(e => e.Owner == owner.Login);
        }

        public void SaveBasket(IBasket basket)
        {
            using (var basketStore = GetBasketStore())
            {
                var basketEntity = FindBasketEntity(basket.Owner, basketStore) ?? new BasketEntity {Owner = basket.Owner.Login};
                var basketItems = basket.Items
                                        .Select(i =>
                                         {
                                             var dto = BasketItemDto.FromBasketItem(i);
                                             // Each stored item gets a DbVersion one higher than
                                             // the value FromBasketItem produced, so 3 becomes 4.
                                             dto.DbVersion++;
                                             return dto;
                                         })
                                        .ToArray();

                basketEntity.UpdateJson(basketItems);

                basketStore.Save(basketEntity);
            }
        }
    }
}
