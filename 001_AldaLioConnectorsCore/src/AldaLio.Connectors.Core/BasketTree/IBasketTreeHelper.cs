/*
 * Lets BasketTreeBuilder ask which node is the tree root and which item is a node's parent when
 * the node's ParentId is not in the list.
 */
namespace AldaLio.Connectors.Core.BasketTree
{
    public interface IBasketTreeHelper
    {
        Item GetParentTreeItem(BasketTreeItem item);

        bool IsTreeRoot(BasketTreeItem item);
    }
}
