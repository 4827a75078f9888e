// Stand-in for the EPiServer CMS: content types, property definitions, language branches and the CMS "Projects"
// feature, written from how the add-on calls them. Content types are made from the content classes (a class deriving
// from PageData, BlockData or MediaData): ids in registration order (1 and 2 are the root's and the waste basket's
// system types), one property definition per content property; [CultureSpecific] makes a definition language specific.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Reflection;
using EPiServer.Core;
using EPiServer.DataAnnotations;

namespace EPiServer.DataAbstraction
{
    public class ContentType
    {
        internal Type modelType;
        internal readonly List<PropertyDefinition> definitions = new List<PropertyDefinition>();

        public int ID { get; internal set; }
        public string Name { get; internal set; }
        /// <summary>
        /// Always the class name, whereas the CMS can take the display name from the content type
        /// attribute's DisplayName.
        /// </summary>
        public string DisplayName => Name;
        public string LocalizedName => DisplayName;
        public PropertyDefinitionCollection PropertyDefinitions => new PropertyDefinitionCollection(definitions);
    }

    public class PageType : ContentType
    {
    }

    public class BlockType : ContentType
    {
    }

    public interface IContentTypeRepository<T> where T : ContentType
    {
        IEnumerable<T> List();
    }

    public class PageTypeRepository : IContentTypeRepository<PageType>
    {
        public IEnumerable<PageType> List() => ContentTypeModels.All().OfType<PageType>().ToList();
    }

    public class BlockTypeRepository : IContentTypeRepository<BlockType>
    {
        public IEnumerable<BlockType> List() => ContentTypeModels.All().OfType<BlockType>().ToList();
    }

    public class PropertyDefinition
    {
        internal PropertyInfo clrProperty;

        public int ID { get; internal set; }
        public PropertyDefinitionType Type { get; internal set; }
        public bool LanguageSpecific { get; internal set; }

        /// <summary>
        /// Gives the CLR property name untranslated, whereas the CMS returns a localized display
        /// name.
        /// </summary>
        public string TranslateDisplayName() => clrProperty.Name;

        /// <summary>
        /// Returns propertyName as given, with none of the CMS's lookup of a localized name.
        /// </summary>
        public static string TranslateDisplayName(string propertyName, string contentTypeName) => propertyName;
    }

    public class PropertyDefinitionType
    {
        public PropertyDataType DataType { get; internal set; }
    }

    public class BlockPropertyDefinitionType : PropertyDefinitionType
    {
    }

    public class PropertyDefinitionCollection : IEnumerable<PropertyDefinition>
    {
        private readonly List<PropertyDefinition> definitions;

        internal PropertyDefinitionCollection(List<PropertyDefinition> definitions)
        {
            this.definitions = definitions;
        }

        public IEnumerator<PropertyDefinition> GetEnumerator() => definitions.GetEnumerator();

        IEnumerator IEnumerable.GetEnumerator() => definitions.GetEnumerator();
    }

    internal static class ContentTypeModels
    {
        private static readonly Dictionary<Type, ContentType> types = new Dictionary<Type, ContentType>();
        private static int nextTypeId = 1, nextPropertyId = 1001;

        static ContentTypeModels()
        {
            For(typeof(SysRoot));
            For(typeof(SysRecycleBin));
        }

        internal static bool IsContentClass(Type t)
            => !t.IsAbstract && (typeof(PageData).IsAssignableFrom(t) || typeof(BlockData).IsAssignableFrom(t) || typeof(MediaData).IsAssignableFrom(t));

        internal static ContentType For(Type t)
        {
            lock (types)
            {
                ContentType type;
                if (types.TryGetValue(t, out type)) return type;
                type = typeof(PageData).IsAssignableFrom(t) ? new PageType() : typeof(BlockData).IsAssignableFrom(t) ? new BlockType() : new ContentType();
                type.ID = nextTypeId++;
                type.Name = t.Name;
                type.modelType = t;
                foreach (var p in PropertyModel.ClrProperties(t))
                {
                    var block = typeof(BlockData).IsAssignableFrom(p.PropertyType);
                    type.definitions.Add(new PropertyDefinition
                    {
                        ID = nextPropertyId++,
                        clrProperty = p,
                        LanguageSpecific = p.GetCustomAttribute<CultureSpecificAttribute>() != null,
                        Type = block ? new BlockPropertyDefinitionType { DataType = PropertyDataType.Block } : new PropertyDefinitionType { DataType = PropertyModel.DataTypeOf(p.PropertyType) }
                    });
                }
                types[t] = type;
                return type;
            }
        }

        internal static List<ContentType> All()
        {
            lock (types) return types.Values.OrderBy(t => t.ID).ToList();
        }
    }

    public class LanguageBranch
    {
        internal bool enabled;

        internal LanguageBranch(string id, bool enabled)
        {
            Culture = CultureInfo.GetCultureInfo(id);
            this.enabled = enabled;
        }

        public string Name => Culture.EnglishName;
        public string LanguageID => Culture.Name;
        public CultureInfo Culture { get; }
        public string ResolvedIconPath => $"/App_Themes/Default/Images/flags/{LanguageID}.gif";
    }

    public interface ILanguageBranchRepository
    {
        LanguageBranch Load(string languageId);
        LanguageBranch Load(CultureInfo culture);
        IList<LanguageBranch> ListAll();
        IList<LanguageBranch> ListEnabled();
    }

    internal class LanguageBranchStore : ILanguageBranchRepository
    {
        internal static readonly List<LanguageBranch> Languages = new List<LanguageBranch>();

        internal static string DefaultLanguage
        {
            get { lock (Languages) return Languages.FirstOrDefault(l => l.enabled)?.LanguageID ?? "en"; }
        }

        public LanguageBranch Load(string languageId)
        {
            lock (Languages) return Languages.FirstOrDefault(l => string.Equals(l.LanguageID, languageId, StringComparison.OrdinalIgnoreCase));
        }

        public LanguageBranch Load(CultureInfo culture) => culture == null ? null : Load(culture.Name);

        public IList<LanguageBranch> ListAll()
        {
            lock (Languages) return Languages.ToList();
        }

        public IList<LanguageBranch> ListEnabled()
        {
            lock (Languages) return Languages.Where(l => l.enabled).ToList();
        }
    }

    public class Project
    {
        public int ID { get; internal set; }
        public string Name { get; set; }
    }

    public class ProjectItem
    {
        public int ID { get; internal set; }
        public ContentReference ContentLink { get; set; }
        public int ProjectID { get; set; }
        public string Category { get; set; }
        public CultureInfo Language { get; set; }
    }

    // The CMS "Projects" feature, in memory.
    public class ProjectRepository
    {
        internal static readonly List<Project> Projects = new List<Project>();
        internal static readonly List<ProjectItem> Items = new List<ProjectItem>();
        private static int nextId = 1;

        public virtual Project Get(int id)
        {
            lock (Items) return Projects.FirstOrDefault(p => p.ID == id);
        }

        public virtual void Save(Project p)
        {
            lock (Items)
            {
                if (p.ID == 0) p.ID = nextId++;
                Projects.RemoveAll(x => x.ID == p.ID);
                Projects.Add(p);
            }
        }

        public virtual IEnumerable<ProjectItem> ListItems(int projectId)
        {
            lock (Items) return Items.Where(i => i.ProjectID == projectId).ToList();
        }

        public virtual void DeleteItems(IEnumerable<int> ids)
        {
            lock (Items) Items.RemoveAll(i => ids.Contains(i.ID));
        }

        public virtual void SaveItems(IEnumerable<ProjectItem> items)
        {
            lock (Items)
                foreach (var item in items)
                {
                    if (item.ID == 0) item.ID = nextId++;
                    Items.RemoveAll(x => x.ID == item.ID);
                    Items.Add(item);
                }
        }
    }
}
