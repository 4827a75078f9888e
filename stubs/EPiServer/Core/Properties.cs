// Stand-in for the EPiServer CMS: content properties, written from how the add-on's field converters use them.
// Each PropertyData reads and writes one CLR property of its content object (or a metadata member such as Name).
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using EPiServer.DataAbstraction;
using EPiServer.DataAnnotations;
using EPiServer.SpecializedProperties;

namespace EPiServer.Core
{
    public enum PropertyDataType
    {
        Boolean = 0,
        Number = 1,
        FloatNumber = 2,
        PageType = 3,
        PageReference = 4,
        Date = 5,
        String = 6,
        LongString = 7,
        Category = 8,
        LinkCollection = 10,
        ContentReference = 11,
        Block = 12,
        ContentArea = 13
    }

    public abstract class PropertyData
    {
        internal ContentData owner;
        internal PropertyInfo clrProperty;
        internal string name;
        internal int definitionId;
        internal bool metaData;
        internal bool languageSpecific;
        internal PropertyDataCollection parent;

        public string Name => name;

        public virtual object Value
        {
            get => clrProperty.GetValue(owner);
            set
            {
                if (IsReadOnly) throw new NotSupportedException($"Property '{Name}' belongs to a read-only instance; use a writable clone.");
                clrProperty.SetValue(owner, PropertyModel.Convert(value, clrProperty.PropertyType));
            }
        }

        public abstract Type PropertyValueType { get; }

        public abstract PropertyDataType Type { get; }

        public virtual bool IsNull => Value == null || Value as string == string.Empty;

        public bool IsRequired { get; set; }

        public bool IsMetaData => metaData;

        public virtual bool IsLanguageSpecific => languageSpecific;

        public int PropertyDefinitionID => definitionId;

        public PropertyDataCollection Parent => parent;

        public bool IsReadOnly => owner != null && owner.IsReadOnly;

        /// <summary>
        /// In this stub the display name is the property's own name; EPiServer translates it from
        /// the property definition's caption and localized resources.
        /// </summary>
        public string TranslateDisplayName() => Name;

        public override string ToString() => Value?.ToString() ?? string.Empty;
    }

    public class PropertyDataCollection : IEnumerable<PropertyData>
    {
        private readonly List<PropertyData> items = new List<PropertyData>();

        internal void Add(PropertyData p)
        {
            p.parent = this;
            items.Add(p);
        }

        public PropertyData this[string name] => items.FirstOrDefault(p => p.Name == name);

        public IEnumerator<PropertyData> GetEnumerator() => items.GetEnumerator();

        IEnumerator IEnumerable.GetEnumerator() => items.GetEnumerator();
    }

    public interface IPropertyBlock
    {
        BlockData Block { get; }
    }

    public class PropertyContentReference : PropertyData
    {
        public override Type PropertyValueType => typeof(ContentReference);
        public override PropertyDataType Type => PropertyDataType.ContentReference;
        public override bool IsNull => Value == null || ((ContentReference)Value).ID == 0;
    }

    public class PropertyPageType : PropertyData
    {
        public int PageTypeID => owner.ContentTypeID;
        public override object Value { get => PageTypeID; set => throw new NotSupportedException("The page type cannot be set."); }
        public override Type PropertyValueType => typeof(int);
        public override PropertyDataType Type => PropertyDataType.PageType;
    }

    internal class PropertyValue : PropertyData
    {
        internal PropertyDataType dataType;
        public override Type PropertyValueType => clrProperty.PropertyType;
        public override PropertyDataType Type => dataType;
    }

    internal class PropertyBlock : PropertyData, IPropertyBlock, IContentData
    {
        public BlockData Block => (BlockData)Value;
        public PropertyDataCollection Property => Block?.Property;
        public override Type PropertyValueType => clrProperty.PropertyType;
        public override PropertyDataType Type => PropertyDataType.Block;
        public override bool IsLanguageSpecific => languageSpecific || (Block != null && Block.Property.Any(p => p.IsLanguageSpecific));
    }

    // Builds a content object's property collection from its content type, and converts assigned values.
    internal static class PropertyModel
    {
        private static readonly Dictionary<Type, PropertyInfo[]> cache = new Dictionary<Type, PropertyInfo[]>();

        // The content properties of a content class: its public read/write properties declared outside this assembly.
        internal static PropertyInfo[] ClrProperties(Type type)
        {
            lock (cache)
            {
                PropertyInfo[] found;
                if (!cache.TryGetValue(type, out found))
                {
                    found = type.GetProperties(BindingFlags.Public | BindingFlags.Instance)
                        .Where(p => p.DeclaringType.Assembly != typeof(PropertyModel).Assembly && p.CanRead && p.CanWrite
                                    && p.GetIndexParameters().Length == 0 && p.GetSetMethod() != null)
                        .ToArray();
                    cache[type] = found;
                }
                return found;
            }
        }

        internal static PropertyDataType DataTypeOf(Type t)
        {
            if (t == typeof(string) || t == typeof(XhtmlString)) return PropertyDataType.LongString;
            if (t == typeof(ContentArea)) return PropertyDataType.ContentArea;
            if (typeof(LinkItemCollection).IsAssignableFrom(t)) return PropertyDataType.LinkCollection;
            if (typeof(ContentReference).IsAssignableFrom(t)) return PropertyDataType.ContentReference;
            if (typeof(BlockData).IsAssignableFrom(t)) return PropertyDataType.Block;
            t = Nullable.GetUnderlyingType(t) ?? t;
            if (t == typeof(bool)) return PropertyDataType.Boolean;
            if (t == typeof(int) || t == typeof(long) || t.IsEnum) return PropertyDataType.Number;
            if (t == typeof(double) || t == typeof(float) || t == typeof(decimal)) return PropertyDataType.FloatNumber;
            if (t == typeof(DateTime)) return PropertyDataType.Date;
            return PropertyDataType.LongString;
        }

        internal static PropertyDataCollection Build(ContentData content)
        {
            var collection = new PropertyDataCollection();
            var contentType = ContentTypeModels.For(content.GetType());
            if (content is PageData)
            {
                // Pages get only these three metadata properties in this stub; EPiServer's page
                // collection carries many more, such as PageLink, PageParentLink, PageGUID and
                // PageStartPublish.
                collection.Add(Meta(new PropertyValue { dataType = PropertyDataType.String }, content, "PageName", nameof(ContentData.Name)));
                collection.Add(Meta(new PropertyValue { dataType = PropertyDataType.String }, content, "PageURLSegment", nameof(PageData.URLSegment)));
                collection.Add(new PropertyPageType { owner = content, name = "PageTypeID", metaData = true });
            }
            foreach (var definition in contentType.PropertyDefinitions)
            {
                var t = definition.clrProperty.PropertyType;
                PropertyData p;
                if (t == typeof(XhtmlString)) p = new PropertyXhtmlString();
                else if (t == typeof(ContentArea)) p = new PropertyContentArea();
                else if (typeof(LinkItemCollection).IsAssignableFrom(t)) p = new PropertyLinkCollection();
                else if (typeof(ContentReference).IsAssignableFrom(t)) p = new PropertyContentReference();
                else if (typeof(BlockData).IsAssignableFrom(t)) p = new PropertyBlock();
                else p = new PropertyValue { dataType = definition.Type.DataType };
                p.owner = content;
                p.clrProperty = definition.clrProperty;
                p.name = definition.clrProperty.Name;
                p.definitionId = definition.ID;
                p.languageSpecific = definition.LanguageSpecific;
                p.IsRequired = definition.clrProperty.GetCustomAttributes(true).Any(a => a.GetType().Name == "RequiredAttribute");
                collection.Add(p);
            }
            return collection;
        }

        private static PropertyData Meta(PropertyData p, ContentData content, string name, string member)
        {
            p.owner = content;
            p.name = name;
            p.clrProperty = content.GetType().GetProperty(member);
            p.metaData = true;
            p.languageSpecific = true;
            return p;
        }

        // Makes a value fit a CLR property: lists and arrays are rebuilt as the property's collection type,
        // a string given to a string array is split into lines.
        internal static object Convert(object value, Type target)
        {
            if (value == null || target.IsInstanceOfType(value)) return value;
            if (target == typeof(string[]) && value is string) return ((string)value).Split('\n');
            var enumerable = value as IEnumerable;
            if (enumerable != null && !(value is string))
            {
                var element = target.IsArray ? target.GetElementType() : target.GetGenericArguments().FirstOrDefault() ?? typeof(object);
                var list = (IList)Activator.CreateInstance(typeof(List<>).MakeGenericType(element));
                foreach (var item in enumerable) list.Add(item);
                if (target.IsArray)
                {
                    var array = Array.CreateInstance(element, list.Count);
                    list.CopyTo(array, 0);
                    return array;
                }
                if (target.IsInstanceOfType(list)) return list;
                var made = (IList)Activator.CreateInstance(target);
                foreach (var item in list) made.Add(item);
                return made;
            }
            return System.Convert.ChangeType(value, Nullable.GetUnderlyingType(target) ?? target);
        }
    }
}

namespace EPiServer.DataAnnotations
{
    /// <summary>
    /// Only the parameterless form exists in this stub; EPiServer's attribute also takes a bool
    /// that can turn culture specificity off.
    /// </summary>
    [AttributeUsage(AttributeTargets.Property)]
    public class CultureSpecificAttribute : Attribute
    {
    }

    [AttributeUsage(AttributeTargets.Class)]
    public class ImageUrlAttribute : Attribute
    {
        public ImageUrlAttribute(string path)
        {
            Path = path;
        }

        public string Path { get; }
    }
}
