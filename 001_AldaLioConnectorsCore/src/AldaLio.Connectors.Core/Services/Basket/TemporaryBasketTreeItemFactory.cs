/*
 * Builds TemporaryBasketTreeItem nodes for the temporary basket tree. Validity comes from the
 * item's CmsValid flag, and for invalid items the error code is turned into text by
 * BasketItemErrorMapper. Real items are selectable and start selected only when valid. Parent
 * placeholders are unselectable, unselected and carry no validation.
 */
using JetBrains.Annotations;
using AldaLio.Connectors.Core.Basket;

namespace AldaLio.Connectors.Core.Services.Basket
{
    public class TemporaryBasketTreeItemFactory : TreeItemFactory
    {
        private readonly BasketItemErrorMapper errorMapper;

        public TemporaryBasketTreeItemFactory(
            [NotNull] IImageManager imageManager,
            [NotNull] IDocumentPathResolver pathResolver,
            [NotNull] BasketItemErrorMapper errorMapper)
            : base(imageManager, pathResolver)
        {
            this.errorMapper = errorMapper;
        }

        public override ITreeItem CreateTreeItem(IBasketItem basketItem)
        {
            ValidationResult validationResult = GetValidationResult(basketItem);
            // Selection follows validity: a valid item starts selected and an invalid one starts
            // unselected, while both stay selectable.
            return new TemporaryBasketTreeItem(
                basketItem.Id.ToString(),
                basketItem.ParentId.ToString(),
                basketItem.Name,
                GetItemPath(basketItem),
                GetItemUrl(basketItem),
                basketItem.Version,
                GetLanguage(basketItem.Language),
                true,
                validationResult?.IsValid ?? false,
                GetIconPath(basketItem),
                validationResult);
        }

        /// <summary>
        /// Placeholder for an ancestor missing from the basket, used only to hang children under in
        /// the tree.
        /// </summary>
        public override ITreeItem CreateParentTreeItem(IItem basketItem)
        {
            return new TemporaryBasketTreeItem(
                basketItem.Id.ToString(),
                basketItem.ParentId.ToString(),
                basketItem.Name,
                GetItemPath(basketItem),
                GetItemUrl(basketItem),
                basketItem.Version,
                GetLanguage(basketItem.Language),
                false,
                false,
                GetIconPath(basketItem),
                null);
        }

        private ValidationResult GetValidationResult(IBasketItem basketItem)
        {
            // Valid items get a null description; only invalid ones have their error code mapped,
            // so the mapper is never called for valid items.
            string errorDescription = basketItem.CmsValid
                ? null
                : errorMapper.MapErrorCode(basketItem.CmsValidationErrorCode);

            return new ValidationResult(basketItem.CmsValid, errorDescription);
        }
    }
}
