/*
 * Maps serialized types to and from short string tags taken from DtoIdAttribute, so Json.NET type
 * names carry the tag instead of a CLR type and assembly name. Writing reads the attribute on the
 * type; reading searches the types of the assembly given at construction for the one whose tag
 * matches.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Runtime.Serialization;
using System.Collections.Concurrent;

namespace AldaLio.Connectors.Core.Serialization
{
    internal class ConnectorSerializationBinder : SerializationBinder
    {
        private readonly Type[] dtoAssemblyTypes;
        /// <summary>
        /// Shared across all binder instances; types without the attribute are cached as null, so
        /// the reflection lookup runs once per type either way.
        /// </summary>
        private static readonly IDictionary<Type, DtoIdAttribute> AttributeCache = new ConcurrentDictionary<Type, DtoIdAttribute>();

        public ConnectorSerializationBinder(Assembly dtoAssembly)
        {
            dtoAssemblyTypes = dtoAssembly.GetTypes();
        }

        public override void BindToName(Type serializedType, out string assemblyName, out string typeName)
        {
            var dtoIdAttribute = GetDtoIdAttribute(serializedType);

            assemblyName = null; //Do not serialize assembly name
            
            var serializedTypeIdentifier = dtoIdAttribute?.Id;

            if (serializedTypeIdentifier == null) throw new InvalidOperationException($"Type {serializedType} has no {typeof(DtoIdAttribute)} applied.");

            typeName = serializedTypeIdentifier;
        }

        private static DtoIdAttribute GetDtoIdAttribute(Type serializedType)
        {
            if (AttributeCache.TryGetValue(serializedType, out var cachedAttribute))
            {
                return cachedAttribute;
            }

            var attribute = serializedType.GetCustomAttribute<DtoIdAttribute>();
            AttributeCache[serializedType] = attribute;
            
            return attribute;
        }

        public override Type BindToType(string assemblyName, string typeName)
        {
            // Single throws unless exactly one type in the assembly carries this tag, so an
            // unknown or duplicated tag fails deserialization.
            return dtoAssemblyTypes.Single(HasDtoId(typeName));
        }

        private static Func<Type, bool> HasDtoId(string dtoId) => t => HasDtoId(dtoId, t);

        private static bool HasDtoId(string dtoId, Type t)
        {
            return GetDtoIdAttribute(t)?.Id.Equals(dtoId, StringComparison.Ordinal) == true;
        }
    }
}
