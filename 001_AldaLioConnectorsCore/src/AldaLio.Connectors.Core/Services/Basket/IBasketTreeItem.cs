/*
 * Helpers for the basket tree: find the item above a tree item for a language mapping, and tell
 * whether a tree item is a root.
 */
using AldaLio.Connectors.Core.Settings;

namespace AldaLio.Connectors.Core.Services.Basket
{
    public interface IBasketTreeItem
    {
        IItem GetParentTreeItem(ITreeItem item, ILanguageMapping languageMapping);
        bool IsTreeRoot(ITreeItem item);
    }
}
