// Stand-in for the EPiServer CMS: the content model (page, block and media data), written from how the add-on calls it.
// A content class's own CLR properties are its content properties: Property[...] reads and writes them.
using System;
using System.Collections.Generic;
using System.Globalization;
using EPiServer.Data.Entity;

namespace EPiServer.Core
{
    public interface IContentData
    {
        PropertyDataCollection Property { get; }
    }

    public interface IContent : IContentData
    {
        string Name { get; set; }
        ContentReference ContentLink { get; set; }
        ContentReference ParentLink { get; set; }
        Guid ContentGuid { get; set; }
        int ContentTypeID { get; set; }
        bool IsDeleted { get; set; }
    }

    public interface IChangeTrackable
    {
        DateTime Created { get; }
        DateTime Changed { get; }
    }

    public abstract class ContentData : IContentData, IReadOnly
    {
        private PropertyDataCollection property;
        internal bool readOnly;
        internal CultureInfo language;
        internal bool published;

        // As in EPiServer, a content's local block properties are never null: each starts as a new, empty block.
        protected ContentData()
        {
            foreach (var p in PropertyModel.ClrProperties(GetType()))
                if (typeof(BlockData).IsAssignableFrom(p.PropertyType) && !p.PropertyType.IsAbstract) p.SetValue(this, Activator.CreateInstance(p.PropertyType));
        }

        public PropertyDataCollection Property => property ?? (property = PropertyModel.Build(this));

        public bool IsReadOnly => readOnly;

        public string Name { get; set; }
        public ContentReference ContentLink { get; set; } = ContentReference.EmptyReference;
        public ContentReference ParentLink { get; set; } = ContentReference.EmptyReference;
        public Guid ContentGuid { get; set; }
        public int ContentTypeID { get; set; }
        public bool IsDeleted { get; set; }
        public DateTime Created { get; internal set; }
        public DateTime Changed { get; internal set; }

        public virtual object CreateWritableClone() => Copy(false);

        internal ContentData Copy(bool asReadOnly)
        {
            var copy = (ContentData)MemberwiseClone();
            copy.property = null;
            copy.readOnly = asReadOnly;
            copy.ContentLink = Clone(ContentLink);
            copy.ParentLink = Clone(ParentLink);
            foreach (var p in PropertyModel.ClrProperties(GetType()))
            {
                var value = p.GetValue(this);
                var inner = value as ContentData;
                if (inner != null) value = inner.Copy(asReadOnly);
                else if (value is IReadOnly) value = ((IReadOnly)value).CreateWritableClone();
                else if (value is Array)
                {
                    var array = (Array)((Array)value).Clone();
                    for (int i = 0; i < array.Length; i++) array.SetValue(CopyElement(array.GetValue(i)), i);
                    value = array;
                }
                else if (value is System.Collections.IList && value.GetType().GetConstructor(Type.EmptyTypes) != null)
                {
                    var list = (System.Collections.IList)Activator.CreateInstance(value.GetType());
                    foreach (var item in (System.Collections.IList)value) list.Add(CopyElement(item));
                    value = list;
                }
                p.SetValue(copy, value);
            }
            return copy;
        }

        // EPiServer keeps a property list serialized: each copy gets element objects of its own.
        private static object CopyElement(object item)
            => item == null || item is string || item.GetType().IsValueType ? item : CloneElement.Invoke(item, null);

        private static readonly System.Reflection.MethodInfo CloneElement = typeof(object).GetMethod("MemberwiseClone", System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.NonPublic);

        private static ContentReference Clone(ContentReference r)
            => r == null ? null : new ContentReference(r.ID, r.WorkID, r.ProviderName);
    }

    public class PageData : ContentData, IContent, IChangeTrackable, IReadOnly<PageData>
    {
        public string URLSegment { get; set; }

        public string LanguageBranch => language?.Name;

        public string LinkURL => $"/link/{ContentGuid:N}.aspx?id={ContentLink?.ID}&epslanguage={LanguageBranch}";

        /// <summary>
        /// The status argument is ignored in this stub, which returns the flag set by the last save
        /// or load; EPiServer weighs the start and stop publish dates as the status asks, and
        /// Ignore always gives true there.
        /// </summary>
        public bool CheckPublishedStatus(PagePublishedStatus status) => published;

        public new PageData CreateWritableClone() => (PageData)base.CreateWritableClone();
    }

    public abstract class BlockData : ContentData, IContent, IChangeTrackable, IReadOnly<BlockData>
    {
        public new BlockData CreateWritableClone() => (BlockData)base.CreateWritableClone();
    }

    public abstract class MediaData : ContentData, IContent, IChangeTrackable, IReadOnly<MediaData>
    {
        public new MediaData CreateWritableClone() => (MediaData)base.CreateWritableClone();
    }

    public enum PagePublishedStatus
    {
        Ignore = 0,
        PublishedIgnoreDates = 1,
        PublishedIgnoreStopPublish = 2,
        Published = 3
    }

    public class ContentNotFoundException : Exception
    {
        public ContentNotFoundException(string message) : base(message) { }
    }

    public class TypeMismatchException : Exception
    {
        public TypeMismatchException(string message) : base(message) { }
    }
}

namespace EPiServer.Data.Entity
{
    public interface IReadOnly
    {
        bool IsReadOnly { get; }
        object CreateWritableClone();
    }

    public interface IReadOnly<out T> : IReadOnly
    {
        new T CreateWritableClone();
    }
}
