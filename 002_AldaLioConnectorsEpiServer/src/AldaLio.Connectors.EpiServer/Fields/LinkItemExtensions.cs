/*
 * A link is blank only when its text and its title are both null, empty or whitespace.
 */
using EPiServer.SpecializedProperties;

namespace AldaLio.Connectors.EpiServer.Fields
{
    public static class LinkItemExtensions
    {
        public static bool IsBlank(this LinkItem linkItem) => string.IsNullOrWhiteSpace(linkItem.Text) && string.IsNullOrWhiteSpace(linkItem.Title);
    }
}
