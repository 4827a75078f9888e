/*
 * Looks up a content item by its GUID and returns the icon path declared by the ImageUrl attribute
 * on the item's runtime type. The result is null when the content is null or its type has no such
 * attribute.
 */
using System;

using EPiServer;
using EPiServer.Core;
using EPiServer.DataAnnotations;
using EPiServer.ServiceLocation;

namespace AldaLio.EpiServer.Translation.AddOn.Helpers
{
    /// <summary>
    /// Helper methods for getting icon paths.
    /// </summary>
    public class IconHelper
    {
        /// <summary>
        /// Get icon path of a content.
        /// </summary>
        public static string GetIconPath(Guid contentGuid)
        {
            var contentRepository = ServiceLocator.Current.GetInstance<IContentRepository>();
            IContent content = contentRepository.Get<IContent>(contentGuid);
            if (content == null)
            {
                return null;
            }

            // Attribute.GetCustomAttribute also searches base classes by default, so an attribute
            // on an inherited content type is found.
            ImageUrlAttribute imageAttrib = Attribute.GetCustomAttribute(content.GetType(), typeof(ImageUrlAttribute)) as ImageUrlAttribute;
            return imageAttrib != null ?
                imageAttrib.Path
                : null;
        }
    }
}
