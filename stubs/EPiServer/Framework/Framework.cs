// Stand-in for the EPiServer CMS: initialization modules, the service locator, localization and logging, written from
// how the add-on calls them. The engine runs every [InitializableModule] class of the given assemblies, dependencies
// ([ModuleDependency]) first. Localization reads XML language files
// (<languages><language id="en"><LWEPIServerConnector>…</LWEPIServerConnector></language></languages>) from the folder
// the host gives; a key "/localization/A/B" is looked up as A/B under the language element.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Xml.Linq;
using EPiServer.Core;
using EPiServer.DataAbstraction;
using EPiServer.Framework.Initialization;
using EPiServer.StandIn;
using EPiServer.Web;
using EPiServer.Web.Routing;

namespace EPiServer.Framework
{
    [AttributeUsage(AttributeTargets.Class)]
    public class InitializableModuleAttribute : Attribute
    {
    }

    [AttributeUsage(AttributeTargets.Class, AllowMultiple = true)]
    public class ModuleDependencyAttribute : Attribute
    {
        internal readonly Type[] dependencies;

        public ModuleDependencyAttribute(params Type[] deps)
        {
            dependencies = deps;
        }
    }

    public interface IInitializableModule
    {
        void Initialize(InitializationEngine context);
        void Uninitialize(InitializationEngine context);
    }
}

namespace EPiServer.Framework.Initialization
{
    public class InitializationEngine
    {
        private readonly List<IInitializableModule> modules = new List<IInitializableModule>();
        internal List<Type> types;

        internal void Initialize(IEnumerable<Type> types)
        {
            this.types = types.ToList();
            var candidates = types.Where(t => !t.IsAbstract && typeof(IInitializableModule).IsAssignableFrom(t)
                                              && t.GetCustomAttribute<InitializableModuleAttribute>() != null)
                .OrderBy(t => t.FullName).ToList();
            var pending = new HashSet<Type>(candidates);
            var ordered = new List<Type>();
            Action<Type> visit = null;
            visit = t =>
            {
                if (!pending.Remove(t)) return;
                foreach (var dependency in t.GetCustomAttributes<ModuleDependencyAttribute>().SelectMany(a => a.dependencies)) visit(dependency);
                ordered.Add(t);
            };
            candidates.ForEach(visit);
            foreach (var t in ordered)
            {
                var module = (IInitializableModule)Activator.CreateInstance(t);
                module.Initialize(this);
                modules.Add(module);
            }
        }

        internal void Uninitialize()
        {
            for (var i = modules.Count - 1; i >= 0; i--) modules[i].Uninitialize(this);
            modules.Clear();
        }
    }
}

namespace EPiServer.ServiceLocation
{
    public interface IServiceLocator
    {
        T GetInstance<T>();
    }

    public static class ServiceLocator
    {
        public static IServiceLocator Current { get; } = new Services();

        internal class Services : IServiceLocator
        {
            /// <summary>
            /// Only the types in this table resolve, and any other type throws
            /// InvalidOperationException from GetInstance, whereas the CMS's own service locator
            /// holds whatever services its modules and the site register.
            /// </summary>
            internal static readonly Dictionary<Type, Func<object>> Factories = new Dictionary<Type, Func<object>>
            {
                [typeof(IContentLoader)] = () => ContentStore.Instance,
                [typeof(IContentRepository)] = () => ContentStore.Instance,
                [typeof(IContentVersionRepository)] = () => ContentStore.Instance,
                [typeof(ILanguageBranchRepository)] = () => new LanguageBranchStore(),
                [typeof(PageTypeRepository)] = () => new PageTypeRepository(),
                [typeof(BlockTypeRepository)] = () => new BlockTypeRepository(),
                [typeof(IContentTypeRepository<PageType>)] = () => new PageTypeRepository(),
                [typeof(IContentTypeRepository<BlockType>)] = () => new BlockTypeRepository(),
                [typeof(ProjectRepository)] = () => new ProjectRepository(),
                [typeof(IScheduledJobRepository)] = () => ScheduledJobs.Instance,
                [typeof(UrlResolver)] = () => UrlResolver.Current,
                [typeof(EditUrlResolver)] = () => new EditUrlResolver(),
                [typeof(IUrlSegmentGenerator)] = () => new UrlSegment.Generator()
            };

            public T GetInstance<T>()
            {
                Func<object> factory;
                lock (Factories)
                    if (!Factories.TryGetValue(typeof(T), out factory))
                        throw new InvalidOperationException($"No service of type {typeof(T)} is registered.");
                return (T)factory();
            }
        }
    }
}

namespace EPiServer.Framework.Localization
{
    public class LocalizationService
    {
        private static LocalizationService current;
        private readonly List<XElement> languages = new List<XElement>();

        internal LocalizationService(string folder)
        {
            if (folder != null && Directory.Exists(folder))
                foreach (var file in Directory.GetFiles(folder, "*.xml").OrderBy(f => f))
                    languages.AddRange(XDocument.Load(file).Root.Elements("language"));
        }

        public static LocalizationService Current
        {
            // Until the host sets Current, this instance has no language files, so every key gives
            // the missing-text string; the CMS's own Current is the registered service that reads
            // its configured localization providers.
            get { return current ?? (current = new LocalizationService(null)); }
            internal set { current = value; }
        }

        public string GetString(string key)
        {
            var culture = CultureInfo.CurrentUICulture;
            var segments = key.Trim('/').Split('/');
            var ordered = languages.OrderBy(l => Rank((string)l.Attribute("id"), culture));
            foreach (var language in ordered)
            {
                var text = Find(language, segments) ?? (segments[0] == "localization" ? Find(language, segments.Skip(1)) : null);
                if (text != null) return text;
            }
            return $"[Missing text '{key}' for '{culture.EnglishName}']";
        }

        private static int Rank(string id, CultureInfo culture)
        {
            if (string.Equals(id, culture.Name, StringComparison.OrdinalIgnoreCase)) return 0;
            if (string.Equals(id, culture.TwoLetterISOLanguageName, StringComparison.OrdinalIgnoreCase)) return 1;
            return string.Equals(id, "en", StringComparison.OrdinalIgnoreCase) ? 2 : 3;
        }

        private static string Find(XElement element, IEnumerable<string> path)
        {
            foreach (var name in path)
            {
                element = element.Elements().FirstOrDefault(e => string.Equals(e.Name.LocalName, name, StringComparison.OrdinalIgnoreCase));
                if (element == null) return null;
            }
            return element.HasElements ? null : element.Value;
        }
    }
}

namespace EPiServer.Logging
{
    public interface ILogger
    {
    }

    public class LogManager
    {
        public static LogManager Instance { get; } = new LogManager();

        public ILogger GetLogger(string name) => new Logger(name);
    }

    public static class LoggerExtensions
    {
        public static void Error(this ILogger l, string m, Exception e) => ((Logger)l).Write("ERROR", m, e);
        public static void Warning(this ILogger l, string m) => ((Logger)l).Write("WARN", m, null);
        public static void Warning(this ILogger l, string m, Exception e) => ((Logger)l).Write("WARN", m, e);
        public static void Information(this ILogger l, string m) => ((Logger)l).Write("INFO", m, null);
        public static void Debug(this ILogger l, string m) => ((Logger)l).Write("DEBUG", m, null);
    }

    internal class Logger : ILogger, Compatibility.ILog
    {
        private readonly string name;

        internal Logger(string name)
        {
            this.name = name;
        }

        // As EPiServer's logging, also through log4net once the site has configured it (e.g. a file appender).
        internal void Write(string level, object message, Exception e)
        {
            Cms.WriteLog($"{DateTime.Now:yyyy-MM-dd HH:mm:ss} {level} {name}: {message}{(e == null ? "" : Environment.NewLine + e)}");
            var repository = log4net.LogManager.GetRepository();
            if (repository.Configured) log4net.LogManager.GetLogger(name).Logger.Log(typeof(Logger), repository.LevelMap[level], message, e);
        }

        public void Error(object m, Exception e) => Write("ERROR", m, e);
        public void Warn(object m) => Write("WARN", m, null);
        public void Info(object m) => Write("INFO", m, null);
        public void Debug(object m) => Write("DEBUG", m, null);
    }
}

namespace EPiServer.Logging.Compatibility
{
    public interface ILog
    {
        void Error(object m, Exception e);
        void Warn(object m);
        void Info(object m);
        void Debug(object m);
    }

    public static class LogManager
    {
        public static ILog GetLogger(string name) => new Logger(name);
    }
}
