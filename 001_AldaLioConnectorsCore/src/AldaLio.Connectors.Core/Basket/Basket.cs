/*
 * Wraps one user's basket items in a BasketItemSet, which keeps every item in one language and
 * merges updates by Id and version. Removal, clearing and revalidation are all applied to that
 * set. Clearing also deletes the owner's checkout metadata through the repository, so the items
 * and the pending checkout data are emptied together. ReValidate turns every invalid item back
 * into a non-uploaded item that keeps its error code and selection flag, then merges it in place
 * by Id.
 */
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using AldaLio.Connectors.Core.Ids;
using AldaLio.Connectors.Core.Repository;

namespace AldaLio.Connectors.Core.Basket
{
    public sealed class Basket : IBasket
    {
        private readonly ICheckoutMetadataRepository checkoutMetadataRepository;
        private readonly BasketItemSet basketItems;

        public Basket(User owner, IReadOnlyCollection<IBasketItem> items, ICheckoutMetadataRepository checkoutMetadataRepository)
        {
            Owner = owner;
            basketItems = new BasketItemSet(items);
            this.checkoutMetadataRepository = checkoutMetadataRepository;
        }

        public User Owner { get; }

        public IReadOnlyCollection<IBasketItem> Items => basketItems;

        /// <summary>
        /// Null when the basket is empty. Otherwise any item gives the same culture, because the
        /// set rejects mixed languages.
        /// </summary>
        public CultureInfo Language => basketItems.FirstOrDefault()?.Language.CmsLanguage;

        public void RemoveItems(IEnumerable<Id> itemIds)
        {
            basketItems.RemoveItems(itemIds.ToArray());
        }

        public void ClearAllItems()
        {
            basketItems.Clear();
            checkoutMetadataRepository.DeleteMetadataOf(Owner);
        }

        public void ReValidate()
        {
            var invalidItems = basketItems.Where(item => item is IInvalidBasketItem).ToList();
            var revalidatedItems = invalidItems.Select(item => ToNonUploadedBasketItem((IInvalidBasketItem) item)).ToArray();

            basketItems.UpdateWith(revalidatedItems);
        }

        public void UpdateWith(IEnumerable<IBasketItem> items)
        {
            basketItems.UpdateWith(items.ToArray());
        }

        private static NonUploadedBasketItem ToNonUploadedBasketItem(IBasketItem item)
        {
            return new NonUploadedBasketItem(item, item.CmsValidationErrorCode, item.IsSelected);
        }
    }
}
