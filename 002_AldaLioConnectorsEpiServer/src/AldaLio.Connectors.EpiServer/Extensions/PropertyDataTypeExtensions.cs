/*
 * Decides whether a property data type holds translatable text. String and LongString qualify,
 * along with four further enum values given as raw numbers, and every other type returns false.
 */
using EPiServer.Core;

namespace AldaLio.Connectors.EpiServer.Extensions
{
    public static class PropertyDataTypeExtensions
    {
        public static bool IsTranslatable(this PropertyDataType dataType) =>
            dataType == PropertyDataType.String ||
            dataType == PropertyDataType.LongString ||
            dataType == (PropertyDataType) 12 ||
            dataType == (PropertyDataType) 10 ||
            dataType == (PropertyDataType) 13 ||
            dataType == (PropertyDataType) 11;
    }
}
