/*
 * Decides whether a CMS property value goes to translation: it must exist, hold a value, vary by
 * language and have a translatable type. A metadata property also passes only if its name is
 * PageName or PageURLSegment.
 */
using EPiServer.Core;
using AldaLio.EpiServer.Translation.AddOn.Extensions;
using System.Collections.Generic;
using System.Linq;

namespace AldaLio.EpiServer.Translation.AddOn
{
    static class PropertyDataExtensions
    {
        public static bool IsTranslatable(this PropertyData propertyData)
        {
            return propertyData != null &&
                   !propertyData.IsNull &&
                   propertyData.IsLanguageSpecific &&
                   propertyData.Type.IsTranslatable() &&
                   (!propertyData.IsMetaData || propertyData.IsTranslatableMetadata());
        }

        static bool IsTranslatableMetadata(this PropertyData propertyData)
        {
            return propertyData.IsMetaData &&
                   TranslatableMetadataProperties.All.Contains(propertyData.Name);
        }
    }
    static class TranslatableMetadataProperties
    {
        /// <summary>
        /// The names are yielded again on each enumeration, and Contains matches them
        /// case-sensitively.
        /// </summary>
        public static IEnumerable<string> All
        {
            get
            {
                yield return "PageName";
                yield return "PageURLSegment";
            }

        }
    }
}
