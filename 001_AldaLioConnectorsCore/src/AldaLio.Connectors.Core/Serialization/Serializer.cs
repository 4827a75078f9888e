/*
 * Wraps Json.NET with type-name handling tied to one DTO assembly, so polymorphic values
 * round-trip using DtoIdAttribute tags.
 */
using System.Reflection;
using Newtonsoft.Json;

namespace AldaLio.Connectors.Core.Serialization
{
    public class Serializer
    {
        private readonly JsonSerializerSettings settings;

        public Serializer(Assembly dtoAssembly)
        {
            // Auto writes a $type entry only where a value's runtime type differs from its
            // declared type; the binder turns that entry into the tag.
            settings = new JsonSerializerSettings
            {
                TypeNameHandling = TypeNameHandling.Auto,
                Binder = new ConnectorSerializationBinder(dtoAssembly)
            };
        }

        public string Serialize(object value)
        {
            return JsonConvert.SerializeObject(value, settings);
        }

        public T Deserialize<T>(string value)
        {
            return JsonConvert.DeserializeObject<T>(value, settings);
        }
    }
}
