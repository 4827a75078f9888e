/*
 * Returns one fixed page icon path for every item, whatever its type.
 */
using AldaLio.Connectors.Core;

namespace AldaLio.EpiServer.Translation.AddOn
{
    public class EpiImageManager : IImageManager
    {
        public string GetItemIconPath(Item item)
        {
            return @"Assets/icons/page.png";
        }
    }
}
