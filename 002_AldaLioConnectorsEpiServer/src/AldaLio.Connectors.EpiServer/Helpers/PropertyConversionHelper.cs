/*
 * Converts Episerver property values to and from plain strings for translation, supporting only
 * String, String[] and XhtmlString value types, matched by full type name. Every entry point
 * throws when the property or its PropertyValueType is null.
 */
namespace AldaLio.Connectors.EpiServer.Helpers
{
    using System;

    using EPiServer.Core;
    using AldaLio.Connectors.Core;

    public class PropertyConversionHelper
    {
        /// <summary>
        /// Builds the value to store after translation: String and String[] both get the translated
        /// text as one string, XhtmlString wraps it, and any other type logs a warning and keeps
        /// the current value unchanged.
        /// </summary>
        public static object CreateProperty(PropertyData property, string translatedContent)
        {
            if (property == null)
            {
                throw new ArgumentNullException("property");
            }

            if (property.PropertyValueType == null)
            {
                throw new ArgumentException("PropertyValueType");
            }

            string typeName = property.PropertyValueType.FullName;
            switch (typeName)
            {
                case "System.String":
                    return translatedContent;
                case "System.String[]":
                    return translatedContent;
                case "EPiServer.Core.XhtmlString":
                    return new XhtmlString(translatedContent);
                default:
                    ConnectorContext.Log.Warning($"Property type {typeName} is not supported.");
                    return property.Value;
            }
        }

        public static string PropertyToString(PropertyData property)
        {
            if (property == null)
            {
                throw new ArgumentNullException("property");
            }

            if (property.PropertyValueType == null)
            {
                throw new ArgumentException("PropertyValueType");
            }

            // A null value or an unsupported type gives an empty string rather than an exception.
            if (property.Value == null || !IsSupportedType(property))
            {
                return string.Empty;
            }

            // String values use ToString, String[] elements are joined with newlines (e.g. a and b
            // become a, newline, b), and XhtmlString uses the property's own ToString.
            return property.PropertyValueType.FullName == "System.String"
                ? property.Value.ToString()
                : property.PropertyValueType.FullName == "System.String[]"
                    ? string.Join("\n", (string[])property.Value)
                    : property.PropertyValueType.FullName == "EPiServer.Core.XhtmlString"
                        ? property.ToString()
                        : string.Empty;
        }

        public static bool IsSupportedType(PropertyData property)
        {
            if (property == null)
            {
                throw new ArgumentNullException("property");
            }

            if (property.PropertyValueType == null)
            {
                throw new ArgumentException("PropertyValueType");
            }

            return IsSupportedTypeName(property.PropertyValueType.FullName);
        }

        /// <summary>
        /// The comparison is exact and case-sensitive on the full type name.
        /// </summary>
        public static bool IsSupportedTypeName(string typeName)
        {
            return typeName == "System.String" ||
                   typeName == "System.String[]" ||
                   typeName == "EPiServer.Core.XhtmlString";
        }
    }
}
