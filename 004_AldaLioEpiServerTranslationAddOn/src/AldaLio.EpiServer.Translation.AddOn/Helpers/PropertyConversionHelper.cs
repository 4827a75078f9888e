using System;

using EPiServer.Core;

using AldaLio.Connectors.Core;

namespace AldaLio.EpiServer.Translation.AddOn.Helpers
{
    /// <summary>
    /// Provides methods/utilities for converting Property objects to/from string objects
    /// </summary>
    public class PropertyConversionHelper
    {
        /// <summary>
        /// Convert a translated content string into the Episerver equivalent PropertyData-based object
        /// </summary>
        /// <param name="property">The property object matching the value type expected by the translated content string</param>
        /// <param name="translatedContent">The string content to be converted</param>
        public static object CreateProperty(PropertyData property, string translatedContent)
        {
            if (property == null)
            {
                throw new ArgumentNullException(nameof(property));
            }

            if (property.PropertyValueType == null)
            {
                throw new ArgumentException(nameof(property.PropertyValueType));
            }

            string propertyValueType = property.PropertyValueType.FullName;
            switch (propertyValueType)
            {
                case "System.String":
                    return translatedContent;
                case "System.String[]":
                    return translatedContent;
                case "EPiServer.Core.XhtmlString":
                    return new XhtmlString(translatedContent);
                default:
                    ConnectorContext.Log.Warning($"Property type {propertyValueType} is not supported.");
                    return property.Value;
            }
        }

        /// <summary>
        /// Convert an Episerver PropertyData-based object into a string equivalent
        /// </summary>
        /// <param name="property">The property object to be converted</param>
        public static string PropertyToString(PropertyData property)
        {
            if (property == null)
            {
                throw new ArgumentNullException(nameof(property));
            }

            if (property.PropertyValueType == null)
            {
                throw new ArgumentException(nameof(property.PropertyValueType));
            }

            if (property.Value == null || !IsSupportedType(property))
            {
                return string.Empty;
            }

            string propertyValueType = property.PropertyValueType.FullName;
            switch (propertyValueType)
            {
                case "System.String":
                    return property.Value.ToString();
                case "System.String[]":
                    return string.Join("\n", (string[])property.Value);
                case "EPiServer.Core.XhtmlString":
                    return property.ToString();
                default:
                    return string.Empty;
            }
        }

        /// <summary>
        /// Check whether the type of the specified property object is one of the supported types
        /// </summary>
        /// <param name="property">The property to check</param>
        public static bool IsSupportedType(PropertyData property)
        {
            if (property == null)
            {
                throw new ArgumentNullException(nameof(property));
            }

            if (property.PropertyValueType == null)
            {
                throw new ArgumentException(nameof(property.PropertyValueType));
            }

            return IsSupportedTypeName(property.PropertyValueType.FullName);
        }

        /// <summary>
        /// Check whether a type name is one of the supported types
        /// </summary>
        /// <param name="typeName">The type name to check</param>
        public static bool IsSupportedTypeName(string typeName)
        {
            if (typeName == "System.String" ||
                typeName == "System.String[]" ||
                typeName == "EPiServer.Core.XhtmlString")
            {
                return true;
            }

            return false;
        }
    }
}
