namespace AldaLio.Connectors.EpiServer.Handlers
{
    using System;
    using System.IO;
    using System.Xml;
    using System.Xml.Serialization;

    public static class XmlExtension
    {

        /// <summary>
        /// Object serialization into XML
        /// </summary>
        /// <typeparam name="T">Object class type</typeparam>
        /// <param name="objectToSerialize">Current object</param>
        /// <returns>XML serialized object</returns>
        public static string XmlSerialize<T>(this T objectToSerialize)
        {
            // The public entry point always serializes without extra types.
            return XmlSerialize<T>(objectToSerialize, null);
        }

        /// <summary>
        /// Object serialization into XML
        /// </summary>
        /// <typeparam name="T">Object class type</typeparam>
        /// <param name="objectToSerialize">Current object</param>
        /// <param name="extraTypes">Extra types on the object (if exists)</param>
        /// <returns>XML serialized object</returns>
        private static string XmlSerialize<T>(T objectToSerialize, Type[] extraTypes)
        {
            // The text is read after Close. StringWriter keeps its buffer when closed, so ToString
            // still returns the XML.
            StringWriter stringWriter = null;
            try
            {
                // The static type T drives serialization, not the object's runtime type. Extra
                // types let the serializer accept derived types that T does not declare.
                XmlSerializer serializer = extraTypes != null ?
                    new XmlSerializer(typeof(T), extraTypes)
                    : new XmlSerializer(typeof(T));
                stringWriter = new StringWriter();
                var textWriter = new XmlTextWriter(stringWriter) { Formatting = Formatting.Indented };
                serializer.Serialize(textWriter, objectToSerialize);
            }
            finally
            {
                if (stringWriter != null)
                {
                    stringWriter.Close();
                }
            }

            return stringWriter.ToString();
        }
    }
}
