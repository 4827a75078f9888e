using System;
using System.Diagnostics;
using System.IO;
using System.Security.Principal;
using System.Web;
using System.Web.Hosting;
using AldaLio.Connectors.EpiServer.Initialization;
using AldaLio.Site;
using EPiServer.StandIn;

namespace AldaLio.Tests.Support
{
    // The site in-process, as `bash start.sh` joins it: in an application domain of its own whose Web.config points at
    // the translation platform replacement (a child process, key Key), the CMS stand-in starts with the site's page and
    // block types, the add-on's module and the site's seeded content (en, de, sv), and the connector's settings are
    // saved through Settings.asmx (the key, en/de/sv mapped to en-GB/de-DE/sv-SE, one enabled mapping of each platform
    // item). Use it as a class fixture; Call runs code in the site as a signed-in user.
    public class SiteFixture : IDisposable
    {
        public const string Key = "site-fixture-key";

        /// <summary>
        /// Single-quoted JSON. Its key equals Key, the platform's, so the connector's calls are
        /// accepted; every mapping uses CynevexId 1 and is enabled and default.
        /// </summary>
        public const string SettingsRequest = "{'GeneralSettings':{'Key':'" + Key + "'},'LanguageMappings':[{'CmsLanguage':{'Language':'en'},'LwLanguage':'en-GB'}," +
            "{'CmsLanguage':{'Language':'de'},'LwLanguage':'de-DE'},{'CmsLanguage':{'Language':'sv'},'LwLanguage':'sv-SE'}]," +
            "'TerminologyMappings':[{'CynevexId':1,'Name':'Default terminology','IsDefault':true,'IsEnabled':true}]," +
            "'WorkAreaMappings':[{'CynevexId':1,'Name':'General','IsDefault':true,'IsEnabled':true}]," +
            "'ServiceMappings':[{'CynevexId':1,'Name':'Translation','IsDefault':true,'IsEnabled':true}]," +
            "'InvoicingAccountMappings':[{'CynevexId':1,'Name':'Stand-in account','IsDefault':true,'IsEnabled':true}]," +
            "'TranslationSettings':{'ExcludedPageTypePropertyIds':[],'ExcludedBlockTypeIds':[]},'EnableEpiserverProjects':false}";

        private readonly InSite site;

        public PlatformProcess Platform { get; }

        public SiteFixture() : this(0)
        {
        }

        // finishAfter: seconds until the platform finishes an assignment by itself (0: only through its stand-in routes).
        protected SiteFixture(double finishAfter)
        {
            // Started first, because its Uri goes into the site's Web.config.
            Platform = new PlatformProcess(Key, finishAfter);
            try
            {
                // The site's folder: its Web.config, and its bin (the tests' own folder).
                var root = Path.Combine(Path.GetTempPath(), "aldalio-site-" + Guid.NewGuid().ToString("N"));
                Directory.CreateDirectory(root);
                // Platform.Uri ends in '/', so the endpoint is the platform's root.
                File.WriteAllText(Path.Combine(root, "Web.config"), $"<configuration><appSettings><add key='AldaLio.Config.Endpoint' value='{Platform.Uri}' /></appSettings></configuration>");
                // CreateApplicationHost loads InSite in the new domain from the site's bin, so bin
                // links to the tests' folder holding its assembly.
                Process.Start("ln", $"-s \"{Path.GetDirectoryName(typeof(SiteFixture).Assembly.Location)}\" \"{Path.Combine(root, "bin")}\"").WaitForExit();
                site = (InSite)ApplicationHost.CreateApplicationHost(typeof(InSite), "/", root);
                // The folder is found here and passed in, because inside the site's domain ASP.NET
                // may load the assembly from its shadow copy.
                site.Start(Path.GetDirectoryName(typeof(SiteFixture).Assembly.Location));
                // Saved as an administrator through the site's own settings service, the way an
                // editor would save them.
                Call(_ => new Connectors.EpiServer.Services.Settings().SaveSettings(SettingsRequest));
            }
            catch
            {
                // xunit doesn't dispose a fixture whose constructor failed: the platform process would stay behind.
                Platform.Dispose();
                throw;
            }
        }

        // Runs the call in the site as an administrator (role WebAdmins) and returns the response: "<status> <body>".
        // The call must not capture variables (it crosses into the site's domain); pass a value through the argument.
        public string Call(Action<string> call, string argument = null) => Call("admin", new[] { "WebAdmins" }, call, argument);

        // As Call, as the user (null: anonymous) in the roles. Exceptions of the call come out as they are.
        public string Call(string user, string[] roles, Action<string> call, string argument = null) => site.Call(user, roles, call, argument);

        public void Dispose()
        {
            // The site goes first, so nothing in it still calls the platform when it is killed.
            AppDomain.Unload(site.Domain);
            Platform.Dispose();
        }

        private class InSite : MarshalByRefObject
        {
            public AppDomain Domain => AppDomain.CurrentDomain;

            /// <summary>
            /// Null lease: the remoting proxy never expires, however long the fixture lives.
            /// </summary>
            public override object InitializeLifetimeService() => null;

            // tests: the tests' own folder (the site's bin links to it), under the repository.
            public void Start(string tests)
            {
                Cms.LanguageFolder = Path.Combine(PlatformProcess.RepositoryRoot(tests), "002_AldaLioConnectorsEpiServer", "module", "AldaLio.Connector", "lang");
                // Languages are added before Initialize, and content is seeded after it.
                foreach (var language in SiteContent.Languages) Cms.AddLanguage(language);
                Cms.Initialize(typeof(AldaLioConnectorModule).Assembly, typeof(SiteContent).Assembly);
                SiteContent.Seed();
            }

            public string Call(string user, string[] roles, Action<string> call, string argument)
            {
                var body = new StringWriter();
                var context = new HttpContext(new Request(body))
                {
                    User = new GenericPrincipal(new GenericIdentity(user ?? "", user == null ? "" : "Basic"), roles)
                };
                HttpContext.Current = context;
                System.Threading.Thread.CurrentPrincipal = context.User; // as ASP.NET does on a request's thread
                try
                {
                    call(argument);
                    // Flushed so buffered output reaches body before it is read.
                    context.Response.Flush();
                    return context.Response.StatusCode + " " + body;
                }
                finally
                {
                    // Cleared even when the call throws, so no later code on this thread sees this
                    // request.
                    HttpContext.Current = null;
                }
            }
        }

        // A request to the site's root; virtual paths map into the site's folder (where its Web.config is).
        private class Request : SimpleWorkerRequest
        {
            public Request(TextWriter output) : base("/", HttpRuntime.AppDomainAppPath, "", "", output)
            {
            }

            /// <summary>
            /// The leading '/' is trimmed, since Path.Combine would drop the site root for a rooted
            /// path: "/Web.config" maps to &lt;root&gt;/Web.config.
            /// </summary>
            public override string MapPath(string path) => Path.Combine(HttpRuntime.AppDomainAppPath, path.TrimStart('/'));
        }
    }
}
