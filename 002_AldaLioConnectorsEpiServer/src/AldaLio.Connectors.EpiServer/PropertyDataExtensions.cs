/*
 * Decides whether an EPiServer property takes part in translation.
 */
using System.Linq;
using EPiServer.Core;
using AldaLio.Connectors.EpiServer.Extensions;

namespace AldaLio.Connectors.EpiServer
{
    internal static class PropertyDataExtensions
    {
        /// <summary>
        /// True only for a non-null, language-specific property of a translatable type, and
        /// metadata must also be named in TranslatableMetadataProperties. For example, a
        /// language-specific PageName metadata property passes, while other metadata does not.
        /// </summary>
        public static bool IsTranslatable(this PropertyData propertyData)
            => propertyData != null
                   && propertyData.IsLanguageSpecific
                   && propertyData.Type.IsTranslatable()
                   && (!propertyData.IsMetaData || propertyData.IsTranslatableMetadata());

        private static bool IsTranslatableMetadata(this PropertyData propertyData)
            => propertyData.IsMetaData && TranslatableMetadataProperties.All.Contains(propertyData.Name);
    }
}
