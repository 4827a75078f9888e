/*
 * Pairs an item's CmsLanguage with the name that TreeItemFactory takes from the mapping's Cynevex
 * language and stores as LwLanguage.
 */
using AldaLio.Connectors.Core.Services.Settings;

namespace AldaLio.Connectors.Core.Services.Basket
{
    public class ItemLanguage
    {
        public ItemLanguage(CmsLanguage cmsLanguage, string lwLanguage)
        {
            CmsLanguage = cmsLanguage;
            LwLanguage = lwLanguage;
        }

        public CmsLanguage CmsLanguage { get; }
        public string LwLanguage { get; }
    }
}
