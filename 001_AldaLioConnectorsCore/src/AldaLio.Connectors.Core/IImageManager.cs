/*
 * Gives the icon path to show for a CMS item.
 */
namespace AldaLio.Connectors.Core
{
    public interface IImageManager
    {
        string GetItemIconPath(IItem item);
    }
}
