/*
 * Serializable pair of a field's metadata and its text content.
 */
using AldaLio.Connectors.Core.Exceptions;
using AldaLio.Connectors.Core.Ids;
using System.Runtime.Serialization;

namespace AldaLio.Connectors.Core
{
    [DataContract]
    public class Field
    {
        public Field(FieldMetadata metadata, string content)
        {
            Metadata = metadata;
            Content = content;
        }

        private Field()
        {
        }

        /// <summary>
        /// Setters are internal, so only this assembly can change a field after it is constructed.
        /// </summary>
        [DataMember]
        public FieldMetadata Metadata { get; internal set; }

        [DataMember]
        public string Content { get; internal set; }
    }
}
