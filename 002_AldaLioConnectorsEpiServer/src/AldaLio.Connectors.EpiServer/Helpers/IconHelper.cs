/*
 * Loads content by GUID and returns the Path of the ImageUrl attribute on its runtime type, or
 * null when the content is missing or its type has no such attribute.
 */
namespace AldaLio.Connectors.EpiServer.Helpers
{
    using System;

    using EPiServer;
    using EPiServer.Core;
    using EPiServer.DataAnnotations;
    using EPiServer.ServiceLocation;

    public class IconHelper
    {
        public static string GetIconPath(Guid contentGuid)
        {
            IContent content = ServiceLocator.Current.GetInstance<IContentRepository>().Get<IContent>(contentGuid);
            if (content == null)
            {
                return null;
            }

            var iconAttribute = Attribute.GetCustomAttribute(content.GetType(), typeof(ImageUrlAttribute)) as ImageUrlAttribute;
            return iconAttribute?.Path;
        }
    }
}
