// Stand-in for the EPiServer CMS: the content repository, written from how the add-on loads and saves content.
// Content lives in memory: a tree under the root (1) with the waste basket (2), language branches, and versions with a
// global work id counter. Loaded instances are read-only copies; a save stores a copy and gives the saved object its
// new ContentLink (with the work id).
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using EPiServer.Core;
using EPiServer.DataAbstraction;
using EPiServer.DataAccess;
using EPiServer.Security;
using EPiServer.Web;

namespace EPiServer
{
    public interface IContentLoader
    {
        T Get<T>(ContentReference contentLink) where T : IContentData;
        T Get<T>(Guid contentGuid) where T : IContentData;
        bool TryGet<T>(ContentReference contentLink, CultureInfo language, out T content) where T : IContentData;
        bool TryGet<T>(ContentReference contentLink, LoaderOptions options, out T content) where T : IContentData;
        IEnumerable<ContentReference> GetDescendents(ContentReference contentLink);
        IEnumerable<IContent> GetItems(IEnumerable<ContentReference> links, CultureInfo language);
    }

    public interface IContentRepository : IContentLoader
    {
        IEnumerable<T> GetLanguageBranches<T>(ContentReference link) where T : IContentData;
        T CreateLanguageBranch<T>(ContentReference link, CultureInfo language) where T : IContentData;
        T CreateLanguageBranch<T>(ContentReference link, ILanguageSelector selector) where T : IContentData;
        ContentReference Save(IContent content, SaveAction action, AccessLevel access);
        void Delete(ContentReference contentLink, bool forceDelete, AccessLevel access);
    }

    internal class SysRoot : PageData { }

    internal class SysRecycleBin : PageData { }

    internal class ContentStore : IContentRepository, IContentVersionRepository
    {
        internal static ContentStore Instance = new ContentStore();

        private class Item
        {
            public int Id, ParentId;
            public Guid Guid;
            public Type Type;
            public string Master;
            public readonly List<Version> Versions = new List<Version>();
        }

        private class Version
        {
            public int WorkId;
            public string Language;
            public DateTime Saved;
            public bool Published;
            public ContentData Data;
        }

        private readonly object sync = new object();
        private readonly Dictionary<int, Item> items = new Dictionary<int, Item>();
        private int nextId = 3, nextWorkId = 1;
        private DateTime lastSaved;

        internal ContentStore()
        {
            Create(new SysRoot { Name = "Root", ContentLink = ContentReference.RootPage, language = CultureInfo.InvariantCulture });
            Create(new SysRecycleBin { Name = "Recycle Bin", ContentLink = ContentReference.WasteBasket, ParentLink = ContentReference.RootPage, language = CultureInfo.InvariantCulture });
        }

        private void Create(ContentData system)
        {
            items[system.ContentLink.ID] = new Item { Id = system.ContentLink.ID, ParentId = system.ParentLink.ID, Guid = Guid.NewGuid(), Type = system.GetType(), Master = "" };
            Save((IContent)system, SaveAction.Publish, AccessLevel.NoAccess);
        }

        public T Get<T>(ContentReference contentLink) where T : IContentData
        {
            T content;
            if (!TryLoad(contentLink, null, false, out content))
                throw new ContentNotFoundException($"Content with id {contentLink} was not found.");
            return content;
        }

        public T Get<T>(Guid contentGuid) where T : IContentData => Get<T>(PermanentLinkUtility.FindContentReference(contentGuid));

        /// <summary>
        /// Unlike EPiServer, where TryGet gives false when the content is not of type T, this stub
        /// throws TypeMismatchException from TryLoad in that case.
        /// </summary>
        public bool TryGet<T>(ContentReference contentLink, CultureInfo language, out T content) where T : IContentData
            => TryLoad(contentLink, language?.Name, true, out content);

        public bool TryGet<T>(ContentReference contentLink, LoaderOptions options, out T content) where T : IContentData
            => TryLoad(contentLink, options?.OfType<LanguageLoaderOption>().Select(o => o.language?.Name).FirstOrDefault(), true, out content);

        public IEnumerable<ContentReference> GetDescendents(ContentReference contentLink)
        {
            lock (sync)
            {
                var found = new List<ContentReference>();
                var stack = new Stack<int>(new[] { contentLink.ID });
                while (stack.Count > 0)
                {
                    var parent = stack.Pop();
                    foreach (var child in items.Values.Where(i => i.ParentId == parent).OrderByDescending(i => i.Id).ToList())
                    {
                        found.Add(new ContentReference(child.Id));
                        stack.Push(child.Id);
                    }
                }
                return found;
            }
        }

        public IEnumerable<IContent> GetItems(IEnumerable<ContentReference> links, CultureInfo language)
        {
            var found = new List<IContent>();
            foreach (var link in links)
            {
                IContent content;
                if (TryLoad(link, language?.Name, true, out content)) found.Add(content);
            }
            return found;
        }

        public IEnumerable<T> GetLanguageBranches<T>(ContentReference link) where T : IContentData
        {
            lock (sync)
            {
                var item = Find(link);
                return item.Versions.Select(v => v.Language).Distinct().OrderBy(l => l != item.Master)
                    .Select(l => Loaded(item, Current(item, l), false)).OfType<T>().ToList();
            }
        }

        public T CreateLanguageBranch<T>(ContentReference link, ILanguageSelector selector) where T : IContentData
            => CreateLanguageBranch<T>(link, CultureInfo.GetCultureInfo(((LanguageSelector)selector).language));

        public T CreateLanguageBranch<T>(ContentReference link, CultureInfo language) where T : IContentData
        {
            lock (sync)
            {
                var item = Find(link);
                var content = (ContentData)Activator.CreateInstance(item.Type, true);
                var master = Current(item, item.Master)?.Data.Copy(false);
                if (master != null)
                    foreach (var definition in ContentTypeModels.For(item.Type).PropertyDefinitions.Where(d => !d.LanguageSpecific))
                        definition.clrProperty.SetValue(content, definition.clrProperty.GetValue(master));
                content.ContentLink = new ContentReference(item.Id);
                content.ParentLink = new ContentReference(item.ParentId);
                content.ContentGuid = item.Guid;
                content.ContentTypeID = ContentTypeModels.For(item.Type).ID;
                content.language = language;
                return (T)(object)content;
            }
        }

        /// <summary>
        /// The access argument is ignored in this stub and no rights are checked; EPiServer checks
        /// the current user for the level given unless it is NoAccess. Required properties are not
        /// validated on publish here either, while EPiServer rejects such a save.
        /// </summary>
        public ContentReference Save(IContent content, SaveAction action, AccessLevel access)
        {
            var data = (ContentData)content;
            lock (sync)
            {
                Item item;
                if (data.ContentLink == null || data.ContentLink.ID == 0)
                {
                    item = new Item { Id = nextId++, Guid = data.ContentGuid == Guid.Empty ? Guid.NewGuid() : data.ContentGuid, Type = data.GetType() };
                    item.ParentId = data.ParentLink == null || data.ParentLink.ID == 0 ? ContentReference.RootPage.ID : data.ParentLink.ID;
                    item.Master = data.language?.Name ?? LanguageBranchStore.DefaultLanguage;
                    items[item.Id] = item;
                }
                else
                {
                    item = Find(data.ContentLink);
                    if (data.ParentLink != null && data.ParentLink.ID != 0 && item.Id != data.ParentLink.ID) item.ParentId = data.ParentLink.ID;
                }

                var language = data.language?.Name ?? item.Master;
                var version = data.ContentLink.WorkID == 0 ? null : item.Versions.FirstOrDefault(v => v.WorkId == data.ContentLink.WorkID && v.Language == language);
                if (version == null || version.Published || (action & SaveAction.ForceNewVersion) != 0)
                {
                    version = new Version { WorkId = nextWorkId++, Language = language };
                    item.Versions.Add(version);
                }

                var now = DateTime.Now;
                lastSaved = now = now > lastSaved ? now : lastSaved.AddMilliseconds(1);
                if ((action & (SaveAction)0x0F) == SaveAction.Publish)
                {
                    foreach (var v in item.Versions.Where(v => v.Language == language)) v.Published = false;
                    version.Published = true;
                }

                data.ContentLink = new ContentReference(item.Id, version.WorkId);
                data.ParentLink = new ContentReference(item.ParentId);
                data.ContentGuid = item.Guid;
                data.ContentTypeID = ContentTypeModels.For(item.Type).ID;
                data.language = CultureInfo.GetCultureInfo(language);
                data.published = version.Published;
                if (data.Created == default(DateTime)) data.Created = now;
                data.Changed = now;
                var page = data as PageData;
                // The generated segment is not made unique among the page's siblings in this stub,
                // as EPiServer makes it.
                if (page != null && string.IsNullOrEmpty(page.URLSegment)) page.URLSegment = UrlSegment.GetUrlFriendlySegment(page.Name);
                version.Saved = now;
                version.Data = data.Copy(true);
                return new ContentReference(item.Id, version.WorkId);
            }
        }

        // Deletes the content with its descendants (an editor emptying them from the waste basket).
        public void Delete(ContentReference contentLink, bool forceDelete, AccessLevel access)
        {
            // forceDelete and access are ignored in this stub: the content is removed even when
            // other content links to it, while EPiServer refuses such a delete when forceDelete is
            // false, and no access rights are checked.
            lock (sync)
                foreach (var link in GetDescendents(contentLink).Concat(new[] { contentLink }).ToList()) items.Remove(link.ID);
        }

        public IEnumerable<ContentVersion> List(ContentReference r, string language)
            => List(r).Where(v => v.LanguageBranch == language).ToList();

        public IEnumerable<ContentVersion> List(ContentReference r)
        {
            lock (sync)
            {
                Item item;
                if (r == null || !items.TryGetValue(r.ID, out item)) return new ContentVersion[0];
                return item.Versions.Select(v => new ContentVersion(new ContentReference(item.Id, v.WorkId), v.Saved, v.Language)).ToList();
            }
        }

        internal ContentReference FindByGuid(Guid guid)
        {
            lock (sync)
            {
                var item = items.Values.FirstOrDefault(i => i.Guid == guid);
                return item == null ? ContentReference.EmptyReference : new ContentReference(item.Id);
            }
        }

        internal int ParentOf(int id)
        {
            lock (sync)
            {
                Item item;
                return items.TryGetValue(id, out item) ? item.ParentId : 0;
            }
        }

        private bool TryLoad<T>(ContentReference link, string language, bool strictLanguage, out T content)
        {
            content = default(T);
            lock (sync)
            {
                Item item;
                if (link == null || !items.TryGetValue(link.ID, out item)) return false;
                var version = link.WorkID != 0 ? item.Versions.FirstOrDefault(v => v.WorkId == link.WorkID)
                    : Current(item, language ?? item.Master) ?? (strictLanguage ? null : Current(item, item.Master));
                if (version == null) return false;
                var instance = Loaded(item, version, link.WorkID != 0);
                if (!(instance is T))
                    throw new TypeMismatchException($"Content {link} is of type {instance.GetType().Name}, not {typeof(T).Name}.");
                content = (T)(object)instance;
                return true;
            }
        }

        private Item Find(ContentReference link)
        {
            Item item;
            if (link == null || !items.TryGetValue(link.ID, out item))
                throw new ContentNotFoundException($"Content with id {link} was not found.");
            return item;
        }

        // The branch's published version, else its newest one; language-neutral content answers every language.
        private static Version Current(Item item, string language)
        {
            var branch = item.Versions.Where(v => v.Language == language).ToList();
            if (branch.Count == 0) branch = item.Versions.Where(v => v.Language == "").ToList();
            return branch.LastOrDefault(v => v.Published) ?? branch.LastOrDefault();
        }

        private ContentData Loaded(Item item, Version version, bool versioned)
        {
            var content = version.Data.Copy(true);
            content.ContentLink = new ContentReference(item.Id, versioned || !version.Published ? version.WorkId : 0);
            content.ParentLink = new ContentReference(item.ParentId);
            content.published = version.Published;
            var parent = item.ParentId;
            while (parent != 0 && parent != ContentReference.WasteBasket.ID) parent = ParentOf(parent);
            content.IsDeleted = parent != 0;
            var master = version.Language == item.Master ? null : Current(item, item.Master);
            if (master != null && master.Language != "")
            {
                var shared = master.Data.Copy(true);
                foreach (var definition in ContentTypeModels.For(item.Type).PropertyDefinitions.Where(d => !d.LanguageSpecific && d.Type.DataType != PropertyDataType.Block))
                    definition.clrProperty.SetValue(content, definition.clrProperty.GetValue(shared));
            }
            return content;
        }
    }
}

namespace EPiServer.Core
{
    public interface IContentVersionRepository
    {
        IEnumerable<ContentVersion> List(ContentReference r, string language);
        IEnumerable<ContentVersion> List(ContentReference r);
    }

    public class ContentVersion
    {
        internal ContentVersion(ContentReference link, DateTime saved, string language)
        {
            ContentLink = link;
            Saved = saved;
            LanguageBranch = language;
        }

        public ContentReference ContentLink { get; }
        public DateTime Saved { get; }
        public string LanguageBranch { get; }
    }

    public class LoaderOption
    {
    }

    public class LanguageLoaderOption : LoaderOption
    {
        internal CultureInfo language;

        public static LanguageLoaderOption Specific(CultureInfo c) => new LanguageLoaderOption { language = c };
    }

    public class LoaderOptions : IEnumerable<LoaderOption>
    {
        private readonly List<LoaderOption> options = new List<LoaderOption>();

        public void Add(LoaderOption o) => options.Add(o);

        public IEnumerator<LoaderOption> GetEnumerator() => options.GetEnumerator();

        IEnumerator IEnumerable.GetEnumerator() => options.GetEnumerator();
    }

    public interface ILanguageSelector
    {
    }

    public class LanguageSelector : ILanguageSelector
    {
        internal readonly string language;

        public LanguageSelector(string lang)
        {
            language = lang;
        }
    }
}

namespace EPiServer.DataAccess
{
    [Flags]
    public enum SaveAction
    {
        None = 0,
        Save = 1,
        CheckIn = 2,
        Publish = 3,
        ForceNewVersion = 0x80
    }
}

namespace EPiServer.Security
{
    [Flags]
    public enum AccessLevel
    {
        NoAccess = 0,
        Read = 1,
        FullAccess = 63
    }
}
