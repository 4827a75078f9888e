/*
 * Converts objects to and from DataContract XML strings, with GregorianCalendar registered as a
 * known type for both directions.
 */
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Runtime.Serialization;
using System.Text;

namespace AldaLio.Connectors.Core
{
    public static class ItemSerializer
    {
        /// <summary>
        /// Known types let the serializer accept a GregorianCalendar found in a member declared
        /// with a base type.
        /// </summary>
        private static readonly List<System.Type> KnownTypes = new List<System.Type>
        {
            typeof(GregorianCalendar)
        };

        public static string Serialize(object obj)
        {
            using (var memoryStream = new MemoryStream())
            {
                using (var reader = new StreamReader(memoryStream))
                {
                    // The serializer is built from obj's runtime type, so a derived type is
                    // written with its own contract; a null obj throws at GetType.
                    var serializer = new DataContractSerializer(obj.GetType(), KnownTypes);
                    serializer.WriteObject(memoryStream, obj);
                    // Rewinds before reading; otherwise ReadToEnd would start at the end and
                    // return an empty string. The serializer writes UTF-8 by default.
                    memoryStream.Position = 0;
                    return reader.ReadToEnd();
                }
            }
        }

        public static object Deserialize(string xml, System.Type toType)
        {
            using (Stream stream = new MemoryStream())
            {
                // The string is turned back into UTF-8 bytes, matching the encoding that Serialize
                // wrote.
                var data = Encoding.UTF8.GetBytes(xml);
                stream.Write(data, 0, data.Length);
                stream.Position = 0;
                var deserializer = new DataContractSerializer(toType, KnownTypes);
                return deserializer.ReadObject(stream);
            }
        }
    }
}
