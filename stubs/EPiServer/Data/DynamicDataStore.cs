// Stand-in for the EPiServer CMS: the Dynamic Data Store, written from how the add-on stores its entities and how its
// migrations rewrite them as property bags. Each record is an identity plus name -> JSON value, so typed entities and
// property bags share the same records. Data is kept in memory and, once the host gives a file (Cms.DataFile), saved
// to that one JSON file after every change and loaded from it at start.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Reflection;
using EPiServer.Framework;
using EPiServer.Framework.Initialization;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace EPiServer.Data
{
    [JsonConverter(typeof(IdentityJsonConverter))]
    public class Identity
    {
        internal Identity(long storeId, Guid externalId)
        {
            StoreId = storeId;
            ExternalId = externalId;
        }

        internal long StoreId { get; }

        public Guid ExternalId { get; }

        public override string ToString() => StoreId + ":" + ExternalId;

        public override bool Equals(object obj) => (obj as Identity)?.ExternalId == ExternalId;

        public override int GetHashCode() => ExternalId.GetHashCode();

        internal static Identity Parse(string s)
        {
            var parts = s.Split(':');
            return new Identity(long.Parse(parts[0], CultureInfo.InvariantCulture), Guid.Parse(parts[1]));
        }
    }

    internal class IdentityJsonConverter : JsonConverter
    {
        public override bool CanConvert(Type objectType) => objectType == typeof(Identity);

        public override void WriteJson(JsonWriter writer, object value, JsonSerializer serializer) => writer.WriteValue(value.ToString());

        public override object ReadJson(JsonReader reader, Type objectType, object existingValue, JsonSerializer serializer)
            => reader.TokenType == JsonToken.Null ? null : Identity.Parse((string)reader.Value);
    }

    [InitializableModule]
    public class DataInitialization : IInitializableModule
    {
        // Creates (or remaps) the stores of the [EPiServerDataStore] classes, as the CMS does at start.
        public void Initialize(InitializationEngine context)
        {
            foreach (var t in context.types.Where(t => !t.IsAbstract && t.GetCustomAttribute<Dynamic.EPiServerDataStoreAttribute>() != null))
                Dynamic.DynamicDataStoreFactory.Instance.GetStore(t);
        }

        public void Uninitialize(InitializationEngine context)
        {
        }
    }
}

namespace EPiServer.Data.Dynamic
{
    public interface IDynamicData
    {
        Identity Id { get; set; }
    }

    [AttributeUsage(AttributeTargets.Class)]
    public class EPiServerDataStoreAttribute : Attribute
    {
        public bool AutomaticallyRemapStore { get; set; }
        public bool AutomaticallyCreateStore { get; set; }
        public string StoreName { get; set; }
    }

    [AttributeUsage(AttributeTargets.Property)]
    public class EPiServerDataIndexAttribute : Attribute
    {
    }

    public class PropertyBag : Dictionary<string, object>
    {
        public Identity Id { get; set; }
    }

    public class PropertyMap
    {
        internal PropertyMap(string name, Type type)
        {
            PropertyName = name;
            PropertyType = type;
        }

        public string PropertyName { get; }
        public Type PropertyType { get; }
    }

    public class StoreDefinitionParameters
    {
        public List<string> IndexNames { get; } = new List<string>();
    }

    public class StoreDefinition
    {
        private readonly DynamicDataStoreFactory.StoreData data;

        internal StoreDefinition(DynamicDataStoreFactory.StoreData data)
        {
            this.data = data;
        }

        public IEnumerable<PropertyMap> ActiveMappings
        {
            get { lock (DynamicDataStoreFactory.Sync) return data.Mappings.Select(m => new PropertyMap(m.Key, m.Value)).ToList(); }
        }

        public void Remap(IDictionary<string, Type> map, StoreDefinitionParameters p)
        {
            lock (DynamicDataStoreFactory.Sync)
            {
                foreach (var m in map) data.Mappings[m.Key] = m.Value;
                data.Indexes = p.IndexNames.ToList();
            }
        }

        public void CommitChanges() => DynamicDataStoreFactory.Instance.Persist();
    }

    public class DynamicDataStore : IDisposable
    {
        private readonly DynamicDataStoreFactory.StoreData data;

        internal DynamicDataStore(DynamicDataStoreFactory.StoreData data)
        {
            this.data = data;
        }

        public string Name => data.Name;

        public StoreDefinition StoreDefinition => new StoreDefinition(data);

        public Identity Save(object value)
        {
            lock (DynamicDataStoreFactory.Sync)
            {
                var bag = value as PropertyBag;
                var id = bag != null ? bag.Id : (Identity)IdProperty(value.GetType())?.GetValue(value);
                var values = new JObject();
                if (bag != null)
                    foreach (var entry in bag)
                    {
                        values[entry.Key] = DynamicDataStoreFactory.ToToken(entry.Value);
                        if (entry.Value != null && !data.Mappings.ContainsKey(entry.Key)) data.Mappings[entry.Key] = entry.Value.GetType();
                    }
                else
                    foreach (var p in DynamicDataStoreFactory.Mapped(value.GetType()))
                    {
                        values[p.Name] = DynamicDataStoreFactory.ToToken(p.GetValue(value));
                        data.Mappings[p.Name] = p.PropertyType;
                    }

                var record = id == null ? null : data.Records.FirstOrDefault(r => r.Id.Equals(id));
                if (record == null)
                {
                    record = new DynamicDataStoreFactory.Record { Id = id ?? DynamicDataStoreFactory.Instance.NewIdentity(), Values = new JObject() };
                    data.Records.Add(record);
                }
                foreach (var v in values.Properties()) record.Values[v.Name] = v.Value;

                if (bag != null) bag.Id = record.Id;
                else IdProperty(value.GetType())?.SetValue(value, record.Id);
                DynamicDataStoreFactory.Instance.Persist();
                return record.Id;
            }
        }

        /// <summary>
        /// Queries run in memory over a snapshot that LoadAll takes at this call, so records saved
        /// later do not appear in the result; the CMS instead translates the query into SQL against
        /// its database.
        /// </summary>
        public IOrderedQueryable<T> Items<T>() => new EnumerableQuery<T>(LoadAll<T>());

        public IEnumerable<T> LoadAll<T>()
        {
            lock (DynamicDataStoreFactory.Sync) return data.Records.Select(r => (T)Materialize(r, typeof(T))).ToList();
        }

        public IEnumerable<PropertyBag> LoadAllAsPropertyBag()
        {
            lock (DynamicDataStoreFactory.Sync)
                return data.Records.Select(r =>
                {
                    var bag = new PropertyBag { Id = r.Id };
                    foreach (var v in r.Values.Properties())
                    {
                        Type type;
                        bag[v.Name] = data.Mappings.TryGetValue(v.Name, out type) ? DynamicDataStoreFactory.FromToken(v.Value, type)
                            : (v.Value as JValue)?.Value ?? (object)v.Value;
                    }
                    return bag;
                }).ToList();
        }

        public void Delete(object value) => Delete(value is PropertyBag ? ((PropertyBag)value).Id : (Identity)IdProperty(value.GetType())?.GetValue(value));

        public void Delete(Identity id)
        {
            lock (DynamicDataStoreFactory.Sync) data.Records.RemoveAll(r => r.Id.Equals(id));
            DynamicDataStoreFactory.Instance.Persist();
        }

        public void DeleteAll()
        {
            lock (DynamicDataStoreFactory.Sync) data.Records.Clear();
            DynamicDataStoreFactory.Instance.Persist();
        }

        public void Refresh()
        {
        }

        public void Dispose()
        {
        }

        private static PropertyInfo IdProperty(Type t)
        {
            var p = t.GetProperty("Id", BindingFlags.Public | BindingFlags.Instance);
            return p != null && p.PropertyType == typeof(Identity) ? p : null;
        }

        private object Materialize(DynamicDataStoreFactory.Record record, Type t)
        {
            var entity = Activator.CreateInstance(t, true);
            foreach (var p in DynamicDataStoreFactory.Mapped(t))
            {
                JToken token;
                if (record.Values.TryGetValue(p.Name, out token)) p.SetValue(entity, DynamicDataStoreFactory.FromToken(token, p.PropertyType));
            }
            IdProperty(t)?.SetValue(entity, record.Id);
            return entity;
        }
    }

    public class DynamicDataStoreFactory
    {
        internal class Record
        {
            public Identity Id;
            public JObject Values;
        }

        internal class StoreData
        {
            public string Name;
            public Dictionary<string, Type> Mappings = new Dictionary<string, Type>();
            public List<string> Indexes = new List<string>();
            public List<Record> Records = new List<Record>();
        }

        internal static readonly object Sync = new object();
        private static readonly JsonSerializer Serializer = JsonSerializer.Create(new JsonSerializerSettings
        {
            Converters = { new CultureJsonConverter() },
            DateParseHandling = DateParseHandling.None
        });

        private readonly Dictionary<string, StoreData> stores = new Dictionary<string, StoreData>();
        private long nextId = 1;
        internal string file;

        public static DynamicDataStoreFactory Instance { get; } = new DynamicDataStoreFactory();

        public DynamicDataStore GetStore(Type t)
        {
            var attribute = t.GetCustomAttribute<EPiServerDataStoreAttribute>();
            var name = attribute?.StoreName ?? t.FullName;
            lock (Sync)
            {
                StoreData data;
                if (stores.TryGetValue(name, out data))
                {
                    if (attribute != null && attribute.AutomaticallyRemapStore)
                        foreach (var p in Mapped(t)) data.Mappings[p.Name] = p.PropertyType;
                    return new DynamicDataStore(data);
                }
                if (attribute == null || !attribute.AutomaticallyCreateStore) return null;
                return CreateStore(name, Mapped(t).ToDictionary(p => p.Name, p => p.PropertyType));
            }
        }

        public DynamicDataStore GetStore(string name)
        {
            lock (Sync)
            {
                StoreData data;
                return stores.TryGetValue(name, out data) ? new DynamicDataStore(data) : null;
            }
        }

        public DynamicDataStore CreateStore(string storeName, IDictionary<string, Type> typeBag)
        {
            lock (Sync)
            {
                StoreData data;
                if (!stores.TryGetValue(storeName, out data)) stores[storeName] = data = new StoreData { Name = storeName };
                foreach (var m in typeBag) data.Mappings[m.Key] = m.Value;
                Persist();
                return new DynamicDataStore(data);
            }
        }

        public void DeleteStore(string name, bool deleteData)
        {
            lock (Sync) stores.Remove(name);
            Persist();
        }

        internal Identity NewIdentity() => new Identity(nextId++, Guid.NewGuid());

        // Public properties with a setter (a private one too, on the class that declares it), except the identity.
        internal static IEnumerable<PropertyInfo> Mapped(Type t)
            => t.GetProperties(BindingFlags.Public | BindingFlags.Instance)
                .Select(p => p.DeclaringType == t ? p : p.DeclaringType.GetProperty(p.Name, BindingFlags.Public | BindingFlags.Instance | BindingFlags.DeclaredOnly) ?? p)
                .Where(p => p.CanRead && p.CanWrite && p.GetIndexParameters().Length == 0 && !(p.Name == "Id" && p.PropertyType == typeof(Identity)));

        internal static JToken ToToken(object value) => value == null ? JValue.CreateNull() : JToken.FromObject(value, Serializer);

        internal static object FromToken(JToken token, Type type)
        {
            try
            {
                return token.ToObject(type, Serializer);
            }
            catch (Exception) when (!type.IsValueType)
            {
                return null;
            }
        }

        internal void Reset()
        {
            lock (Sync)
            {
                stores.Clear();
                file = null;
            }
        }

        internal void LoadFile()
        {
            lock (Sync)
            {
                if (file == null || !File.Exists(file)) return;
                JObject root;
                using (var reader = new JsonTextReader(new StreamReader(file)) { DateParseHandling = DateParseHandling.None })
                    root = JObject.Load(reader);
                stores.Clear();
                nextId = (long)root["NextId"];
                foreach (JObject s in root["Stores"])
                {
                    var data = new StoreData { Name = (string)s["Name"], Indexes = s["Indexes"].ToObject<List<string>>() };
                    foreach (var m in ((JObject)s["Mappings"]).Properties()) data.Mappings[m.Name] = ResolveType((string)m.Value);
                    foreach (JObject r in s["Records"])
                        data.Records.Add(new Record { Id = Identity.Parse((string)r["Id"]), Values = (JObject)r["Values"] });
                    stores[data.Name] = data;
                }
            }
        }

        /// <summary>
        /// Each change rewrites the whole store set through a .tmp file, where the CMS writes the
        /// changed rows to its database tables.
        /// </summary>
        internal void Persist()
        {
            lock (Sync)
            {
                if (file == null) return;
                var root = new JObject
                {
                    ["NextId"] = nextId,
                    ["Stores"] = new JArray(stores.Values.Select(s => new JObject
                    {
                        ["Name"] = s.Name,
                        ["Mappings"] = new JObject(s.Mappings.Select(m => new JProperty(m.Key, m.Value.FullName + ", " + m.Value.Assembly.GetName().Name))),
                        ["Indexes"] = new JArray(s.Indexes),
                        ["Records"] = new JArray(s.Records.Select(r => new JObject { ["Id"] = r.Id.ToString(), ["Values"] = r.Values }))
                    }))
                };
                Directory.CreateDirectory(Path.GetDirectoryName(Path.GetFullPath(file)));
                File.WriteAllText(file + ".tmp", root.ToString(Formatting.Indented));
                if (File.Exists(file)) File.Delete(file);
                File.Move(file + ".tmp", file);
            }
        }

        private static Type ResolveType(string name)
        {
            return Type.GetType(name) ?? AppDomain.CurrentDomain.GetAssemblies()
                .Select(a => a.GetType(name.Substring(0, name.LastIndexOf(',')).Trim())).FirstOrDefault(t => t != null) ?? typeof(object);
        }

        private class CultureJsonConverter : JsonConverter
        {
            public override bool CanConvert(Type objectType) => typeof(CultureInfo).IsAssignableFrom(objectType);

            public override void WriteJson(JsonWriter writer, object value, JsonSerializer serializer) => writer.WriteValue(((CultureInfo)value).Name);

            public override object ReadJson(JsonReader reader, Type objectType, object existingValue, JsonSerializer serializer)
                => reader.TokenType == JsonToken.Null ? null : CultureInfo.GetCultureInfo((string)reader.Value);
        }
    }
}
