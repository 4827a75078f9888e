/*
 * Copies one property's value into another, cloning read-only values as writable so the target
 * does not share the source's instance.
 */
using EPiServer.Core;
using EPiServer.Data.Entity;

namespace AldaLio.Connectors.EpiServer.Fields
{
    internal static class PropertyDataExtensions
    {
        public static void CopyValueTo(this PropertyData source, PropertyData target)
        {
            var value = source.Value;
            target.Value = (value as IReadOnly)?.CreateWritableClone() ?? value;
        }
    }
}
