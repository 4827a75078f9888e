// Stand-in for the EPiServer CMS: the host's side of it (not EPiServer API). The site's Global.asax, the web host and
// the tests use it to say where the data file and language files are, which languages the site has, to start the CMS
// (content types, initialization modules, scheduled jobs), to run the scheduler or one job now, and to create content.
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Web.Compilation;
using System.Web.Hosting;
using EPiServer.Core;
using EPiServer.Data.Dynamic;
using EPiServer.DataAbstraction;
using EPiServer.Framework.Initialization;
using EPiServer.Framework.Localization;

namespace EPiServer.StandIn
{
    public static class Cms
    {
        private static InitializationEngine engine;

        // The site's address for absolute URLs, e.g. http://127.0.0.1:8080/
        public static string SiteUrl { get; set; }

        // Where log lines go (else System.Diagnostics.Trace).
        public static TextWriter LogWriter { get; set; }

        // The Dynamic Data Store's JSON file: setting it loads the file when it exists; every change is saved to it.
        public static string DataFile
        {
            get { return DynamicDataStoreFactory.Instance.file; }
            set
            {
                DynamicDataStoreFactory.Instance.file = value;
                DynamicDataStoreFactory.Instance.LoadFile();
            }
        }

        // The folder of the XML language files.
        public static string LanguageFolder
        {
            set { LocalizationService.Current = new LocalizationService(value); }
        }

        public static void AddLanguage(string id, bool enabled = true)
        {
            lock (LanguageBranchStore.Languages)
            {
                LanguageBranchStore.Languages.RemoveAll(l => l.LanguageID == CultureInfo.GetCultureInfo(id).Name);
                LanguageBranchStore.Languages.Add(new LanguageBranch(id, enabled));
            }
        }

        // Registers the content types and scheduled jobs of the assemblies (default: the site's, or the loaded ones)
        // and runs their initialization modules.
        public static void Initialize(params Assembly[] assemblies)
        {
            if (assemblies.Length == 0)
                assemblies = HostingEnvironment.IsHosted ? BuildManager.GetReferencedAssemblies().Cast<Assembly>().ToArray() : AppDomain.CurrentDomain.GetAssemblies();
            var types = assemblies.Concat(new[] { typeof(Cms).Assembly }).Distinct().Where(a => !a.IsDynamic).SelectMany(TypesOf).ToList();
            foreach (var t in types.Where(t => ContentTypeModels.IsContentClass(t) && t.Assembly != typeof(Cms).Assembly).OrderBy(t => t.FullName))
                ContentTypeModels.For(t);
            engine = new InitializationEngine();
            engine.Initialize(types);
            ScheduledJobs.Instance.Register(types);
        }

        public static void Uninitialize()
        {
            StopScheduler();
            engine?.Uninitialize();
            engine = null;
        }

        // Runs each enabled job when its interval has passed, checking every tick (default one second).
        public static void StartScheduler(TimeSpan? tick = null) => ScheduledJobs.Instance.Start(tick ?? TimeSpan.FromSeconds(1));

        public static void StopScheduler() => ScheduledJobs.Instance.Stop();

        // Runs a job now (by display name or class name) and returns Execute()'s message, as the admin's "Start now".
        public static string RunJob(string name) => ScheduledJobs.Instance.Run(name);

        // A new, unsaved content item under the parent in the language; save it with IContentRepository.Save.
        public static T CreateContent<T>(ContentReference parent, string name, string language) where T : ContentData, new()
        {
            return new T
            {
                Name = name,
                ParentLink = parent ?? ContentReference.RootPage,
                ContentTypeID = ContentTypeModels.For(typeof(T)).ID,
                ContentGuid = Guid.NewGuid(),
                language = language == null ? null : CultureInfo.GetCultureInfo(language)
            };
        }

        // Forgets all content, data, languages, projects, jobs and settings (content type ids stay).
        public static void Reset()
        {
            Uninitialize();
            ContentStore.Instance = new ContentStore();
            DynamicDataStoreFactory.Instance.Reset();
            lock (LanguageBranchStore.Languages) LanguageBranchStore.Languages.Clear();
            lock (ProjectRepository.Items)
            {
                ProjectRepository.Projects.Clear();
                ProjectRepository.Items.Clear();
            }
            ScheduledJobs.Instance.Clear();
            LocalizationService.Current = null;
            SiteUrl = null;
        }

        internal static void WriteLog(string line)
        {
            var writer = LogWriter;
            if (writer == null)
            {
                Trace.WriteLine(line);
                return;
            }
            lock (writer) writer.WriteLine(line);
        }

        private static IEnumerable<Type> TypesOf(Assembly a)
        {
            try
            {
                return a.GetTypes();
            }
            catch (ReflectionTypeLoadException e)
            {
                return e.Types.Where(t => t != null);
            }
        }
    }
}
