/*
 * Supplies the same relative SVG icon path for every item and ignores the item passed in.
 */
using AldaLio.Connectors.Core;

namespace AldaLio.Connectors.EpiServer
{
    public class EpiImageManager : IImageManager
    {
        public string GetItemIconPath(IItem item)
        {
            return "styles/icons/item_icon.svg";
        }
    }
}
