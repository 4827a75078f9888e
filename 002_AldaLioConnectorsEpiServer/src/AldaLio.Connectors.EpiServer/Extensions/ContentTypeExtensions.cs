/*
 * Extension that reports a content type as non-system when its ID matches neither the root page's
 * ID nor the waste basket's ID.
 */
using EPiServer.Core;
using EPiServer.DataAbstraction;

namespace AldaLio.Connectors.EpiServer.Extensions
{
    public static class ContentTypeExtensions
    {
        public static bool IsNotSystemPageType(this ContentType type) =>
            type.ID != ContentReference.RootPage.ID && type.ID != ContentReference.WasteBasket.ID;
    }
}
