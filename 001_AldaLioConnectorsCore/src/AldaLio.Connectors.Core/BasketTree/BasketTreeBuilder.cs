/*
 * Turns a flat list of basket items into a linked tree for display. Both build methods map each
 * item to a BasketTreeItem with an HTML-encoded name and path, an icon, a version, a language and
 * a validation result. BuildBasketTree derives the validation result from the item's runtime type
 * (InvalidBasketItem or ValidBasketItem). BuildTemporaryBasketTree copies the item's own CMS
 * validity and code. LinkItems then attaches each node to its parent, adding placeholder parents
 * where needed, and returns the root.
 */
using System.Collections.Generic;
using System.Linq;
using System.Web.Security.AntiXss;
using AldaLio.Connectors.Core.Basket;

namespace AldaLio.Connectors.Core.BasketTree
{
    public class BasketTreeBuilder
    {
        /// <summary>
        /// Kept as a plain int because DocumentValidationErrorCode defines no member with this
        /// value.
        /// </summary>
        private const int NoTranslatableContentErrorCode = 4;

        public BasketTreeBuilder(IImageManager imageManager, IBasketTreeHelper basketTreeHelper, IItemManager itemManager)
        {
            ImageManager = imageManager;
            BasketTreeHelper = basketTreeHelper;
            ItemManager = itemManager;
        }

        private IImageManager ImageManager { get; }

        private IBasketTreeHelper BasketTreeHelper { get; }

        private IItemManager ItemManager { get; }

        public BasketTreeItem BuildBasketTree(IEnumerable<BasketItem> items)
        {
            var treeItems = new List<BasketTreeItem>();

            foreach (var item in items)
            {
                var icon = ImageManager.GetItemIconPath(item);
                var path = ItemManager.GetItemPath(item);

                // Stays null if the item is neither an InvalidBasketItem nor a ValidBasketItem.
                TreeItemValidationResult validationResult = null;

                if (item is InvalidBasketItem invalidBasketItem)
                {
                    validationResult = new TreeItemValidationResult(false, (int)invalidBasketItem.ErrorCode, invalidBasketItem.ErrorDescription);
                }

                if (item is ValidBasketItem)
                {
                    // A valid item still gets code 4 when the CMS reports no translatable content;
                    // otherwise it gets NoError (0). Either way the message is empty.
                    var errorCode = item.CmsValidationErrorCode == CmsValidationErrorCode.NoTranslatableContent
                         ? NoTranslatableContentErrorCode
                         : (int)DocumentValidationErrorCode.NoError;

                    validationResult = new TreeItemValidationResult(true, errorCode, string.Empty);
                }

                // Name and path are HTML-encoded using named entities. Every real item is created
                // selectable (canSelect true); only placeholder parents are not.
                var treeItem = new BasketTreeItem(
                    item.Id,
                    AntiXssEncoder.HtmlEncode(item.Name, true),
                    AntiXssEncoder.HtmlEncode(path, true),
                    icon,
                    item.ParentId,
                    true,
                    item.Version.ToString(),
                    item.Language.CmsLanguage.Name,
                    validationResult);

                treeItems.Add(treeItem);
            }

            return LinkItems(treeItems);
        }

        public BasketTreeItem BuildTemporaryBasketTree(IEnumerable<BasketItem> items)
        {
            var treeItems = new List<BasketTreeItem>();

            foreach (var item in items)
            {
                var icon = ImageManager.GetItemIconPath(item);
                var path = ItemManager.GetItemPath(item);

                // Validity and code come straight from the item's CMS check; for example, an item
                // with CmsValid false keeps its CmsValidationErrorCode cast to int.
                var validationResult = new TreeItemValidationResult(item.CmsValid, (int)item.CmsValidationErrorCode, string.Empty);

                var treeItem = new BasketTreeItem(
                    item.Id,
                    AntiXssEncoder.HtmlEncode(item.Name, true),
                    AntiXssEncoder.HtmlEncode(path, true),
                    icon,
                    item.ParentId,
                    true,
                    item.Version.ToString(),
                    item.Language.CmsLanguage.Name,
                    validationResult);

                treeItems.Add(treeItem);
            }

            return LinkItems(treeItems);
        }

        /// <summary>
        /// Walks the list by index and re-reads Count on every pass. Placeholder parents appended
        /// during the loop are therefore visited too and linked to their own parents. The returned
        /// root is the last node for which IsTreeRoot is true, or null if there is none.
        /// </summary>
        private BasketTreeItem LinkItems(List<BasketTreeItem> treeItems)
        {
            BasketTreeItem treeItemRoot = null;
            for (var i = 0; i < treeItems.Count; i++)
            {
                var treeItem = treeItems[i];
                if (!BasketTreeHelper.IsTreeRoot(treeItem))
                {
                    Item parentItem = null;
                    // The parent is first looked up in the list by the node's own ParentId.
                    var parent = treeItems.FirstOrDefault(item => item.Id == treeItem.ParentId);
                    if (parent == null)
                    {
                        // If that fails, the helper supplies a parent item, and the list is
                        // searched again by that item's id.
                        parentItem = BasketTreeHelper.GetParentTreeItem(treeItem);
                        parent = treeItems.FirstOrDefault(item => item.Id == parentItem.Id);
                    }

                    // Reached only after the helper lookup, so parentItem is set here.
                    if (parent == null)
                    {
                        // This is a volatile item. Create a non-selectable dummy parent to ensure that the volatile item is visible in tree.
                        var icon = ImageManager.GetItemIconPath(parentItem);
                        var path = ItemManager.GetItemPath(parentItem);

                        // The placeholder is not selectable, has no validation result, and uses
                        // the shorter constructor, so its Version is null.
                        parent = new BasketTreeItem(
                            parentItem.Id,
                            AntiXssEncoder.HtmlEncode(parentItem.Name, true),
                            AntiXssEncoder.HtmlEncode(path, true),
                            icon,
                            parentItem.ParentId,
                            false,
                            parentItem.Language.CmsLanguage.Name,
                            null);

                        parent.AddChild(treeItem);

                        // Appending the placeholder lets later siblings find it as their parent
                        // instead of creating a second one.
                        treeItems.Add(parent);
                    }
                    else
                    {
                        // The id check keeps a child from being added twice when the same parent
                        // is matched more than once.
                        if (parent.Children?.FirstOrDefault(item => item.Id == treeItem.Id) == null)
                        {
                            parent.AddChild(treeItem);
                        }
                    }
                }
                else
                {
                    treeItemRoot = treeItem;
                }
            }

            return treeItemRoot;
        }
    }
}
