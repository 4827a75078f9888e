/*
 * Tree node for the basket view that adds, to the shared TreeItem data, a validation result chosen
 * by BasketTreeItemFactory; that result may be null.
 */
namespace AldaLio.Connectors.Core.Services.Basket
{
    public class BasketTreeItem : TreeItem
    {
        public BasketTreeItem(string id, string parentId, string name, string path, string itemUrl, int version, ItemLanguage language, bool canSelect,
            bool isSelected, string iconPath, ValidationResult validationResult) 
            : base(id, parentId, name, path, itemUrl, version, language, canSelect, isSelected, iconPath)
        {
            ValidationResult = validationResult;
        }

        public ValidationResult ValidationResult { get; }
    }
}
