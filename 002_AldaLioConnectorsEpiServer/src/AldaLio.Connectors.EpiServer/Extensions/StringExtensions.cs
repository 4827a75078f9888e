/*
 * Turns a property id string into an Id by trying an integer id first and then a metadata property
 * id.
 */
using AldaLio.Connectors.Core.Ids;
using System;

namespace AldaLio.Connectors.EpiServer.Extensions
{
    public static class StringExtensions
    {
        /// <summary>
        /// Converts a string Id to Id
        /// </summary>
        public static Id GetPropertyId(this string propertyId)
        {
            try
            {
                return IntId.Parse(propertyId);
            }
            catch (FormatException)
            {
                // Only a FormatException leads to this fallback; any other exception from
                // IntId.Parse propagates to the caller.
                return MetadataPropertyId.Parse(propertyId);
            }
        }
    }
}
