/*
 * Serializable description of a field: its Id, its name and its type name.
 */
using AldaLio.Connectors.Core.Ids;
using System.Runtime.Serialization;

namespace AldaLio.Connectors.Core
{
    [DataContract]
    public class FieldMetadata
    {
        public FieldMetadata(Id id, string name, string type)
        {
            Id = id;
            Name = name;
            Type = type;
        }

        private FieldMetadata()
        {
        }

        /// <summary>
        /// Internal setters keep these values read-only outside this assembly.
        /// </summary>
        [DataMember]
        public Id Id { get; internal set; }

        [DataMember]
        public string Name { get; internal set; }

        [DataMember]
        public string Type { get; internal set; }
    }
}
