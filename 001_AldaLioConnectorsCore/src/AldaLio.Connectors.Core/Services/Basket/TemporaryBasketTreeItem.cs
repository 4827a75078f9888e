/*
 * Tree node for the temporary basket that adds, to the shared TreeItem data, the CMS validation
 * result; parent placeholders carry null.
 */
namespace AldaLio.Connectors.Core.Services.Basket
{
    public class TemporaryBasketTreeItem : TreeItem
    {
        public ValidationResult ValidationResult { get; }

        public TemporaryBasketTreeItem(string id, string parentId, string name, string path, string itemUrl, int version, ItemLanguage language, 
            bool canSelect, bool isSelected, string iconPath, ValidationResult validationResult)
            : base(id, parentId, name, path, itemUrl, version, language, canSelect, isSelected, iconPath)
        {
            ValidationResult = validationResult;
        }
    }
}
