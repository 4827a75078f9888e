/*
 * Builds BasketTreeItem nodes for BasketTreeBuilder. Real basket items are selectable and keep
 * their selection flag and validation state. Parent placeholders created for missing ancestors are
 * unselectable, unselected and carry no validation.
 */
using AldaLio.Connectors.Core.Basket;

namespace AldaLio.Connectors.Core.Services.Basket
{
    public class BasketTreeItemFactory : TreeItemFactory
    {
        public BasketTreeItemFactory(IImageManager imageManager, IDocumentPathResolver pathResolver)
            : base(imageManager, pathResolver)
        {
        }

        public override ITreeItem CreateTreeItem(IBasketItem basketItem)
        {
            // canSelect is always true here, and IsSelected is copied from the basket item.
            return new BasketTreeItem(basketItem.Id.ToString(), basketItem.ParentId.ToString(), 
                basketItem.Name, GetItemPath(basketItem), GetItemUrl(basketItem), basketItem.Version, GetLanguage(basketItem.Language), true,
                basketItem.IsSelected, GetIconPath(basketItem), GetValidationResult(basketItem));
        }

        public override ITreeItem CreateParentTreeItem(IItem basketItem)
        {
            return new BasketTreeItem(basketItem.Id.ToString(), basketItem.ParentId.ToString(), basketItem.Name, GetItemPath(basketItem), 
                GetItemUrl(basketItem), basketItem.Version, GetLanguage(basketItem.Language), false, false,
                GetIconPath(basketItem), null);
        }

        /// <summary>
        /// Validation depends on the item's runtime type. For example, an IInvalidBasketItem gives
        /// (false, its ErrorDescription) and an IValidBasketItem gives (true, empty string). An
        /// item of neither type gives null rather than a result, so the node carries no validation
        /// at all.
        /// </summary>
        private static ValidationResult GetValidationResult(IBasketItem basketItem)
        {
            bool isValid;
            string errorDescription;

            if (basketItem is IInvalidBasketItem invalidBasketItem)
            {
                isValid = false;
                errorDescription = invalidBasketItem.ErrorDescription;
            }
            else if (basketItem is IValidBasketItem)
            {
                isValid = true;
                errorDescription = string.Empty;
            }
            else
            {
                return null;
            }

            return new ValidationResult(isValid, errorDescription);
        }
    }
}
