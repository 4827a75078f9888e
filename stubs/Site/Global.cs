// The host's part of the site (not the add-on): what the CMS does when the site starts. It says where the data file
// (App_Data) and the add-on's language files are and which languages the site has, starts the CMS stand-in (its
// initialization engine runs the add-on's module), seeds the content tree and starts the scheduled-job runner.
using System;
using System.IO;
using System.Web;
using EPiServer.StandIn;
using log4net.Appender;
using log4net.Config;
using log4net.Layout;

namespace AldaLio.Site
{
    public class Global : HttpApplication
    {
        // The add-on's module folder in the site, as its URLs name it.
        public const string ModuleFolder = "EPiServer/AldaLio.Connector";

        protected void Application_Start(object sender, EventArgs e)
        {
            var root = HttpRuntime.AppDomainAppPath;
            Directory.CreateDirectory(Path.Combine(root, "App_Data"));
            Cms.LogWriter = Console.Out;
            StartLogFile(root);
            Cms.DataFile = Path.Combine(root, "App_Data", "DynamicDataStore.json");
            Cms.LanguageFolder = Path.Combine(root, ModuleFolder, "lang");
            foreach (var language in SiteContent.Languages) Cms.AddLanguage(language);
            Cms.Initialize();
            SiteContent.Seed();
            Cms.StartScheduler();
        }

        // As a site's EPiServerLog.config: the CMS's log (through log4net) also goes to App_Data/EPiServer.log.
        public static void StartLogFile(string root)
        {
            var file = new FileAppender { File = Path.Combine(root, "App_Data", "EPiServer.log"), Layout = new PatternLayout("%date %level %logger: %message%newline%exception"), LockingModel = new FileAppender.MinimalLock() };
            file.ActivateOptions();
            BasicConfigurator.Configure(file);
        }

        protected void Application_BeginRequest(object sender, EventArgs e)
        {
            if (Cms.SiteUrl == null) Cms.SiteUrl = Request.Url.GetLeftPart(UriPartial.Authority) + "/";
        }

        protected void Application_End(object sender, EventArgs e)
        {
            Cms.Uninitialize();
        }
    }
}
