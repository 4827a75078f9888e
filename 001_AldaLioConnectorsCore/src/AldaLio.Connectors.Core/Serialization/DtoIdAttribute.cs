/*
 * Marks a class or struct with the string tag that ConnectorSerializationBinder writes and reads
 * in place of its type name.
 */
using System;

namespace AldaLio.Connectors.Core.Serialization
{
    [AttributeUsage(AttributeTargets.Class | AttributeTargets.Struct, Inherited = false, AllowMultiple = false)]
    public sealed class DtoIdAttribute : Attribute
    {
        public string Id { get; }

        public DtoIdAttribute(string id)
        {
            Id = id;
        }
    }
}
