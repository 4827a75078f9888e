using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net.Http;
using System.Security.Principal;
using System.Threading;
using System.Web.Http;
using System.Web.Http.Controllers;
using System.Web.Http.Dispatcher;
using AldaLio.Connectors.EpiServer.Initialization;
using AldaLio.Connectors.EpiServer.Initialization.Migration;
using EPiServer.Data.Dynamic;
using EPiServer.StandIn;
using Newtonsoft.Json.Linq;
using Xunit;

namespace AldaLio.Tests.EpiServer
{
    // The site start job: the stand-in CMS starts with the add-on, in an application domain of its own that has the
    // site's appSettings (as a web site has its Web.config).
    public class SiteStartTests
    {
        /// <summary>
        /// A stored project in the form the migration reads, with one assignment from en to de
        /// holding one translated item.
        /// </summary>
        private const string ProjectJson = "{'Id':'6f1c4d2e-8a51-4a43-9d55-3c2f1b0e7a10','CynevexId':42,'CynevexUrl':'http://127.0.0.1:1/projects/42'," +
            "'IsDemoMode':false,'CreationDate':'2019-05-01T10:00:00.0000000+00:00','WordCount':120,'Title':'Spring campaign'," +
            "'Deadline':'2019-06-01T10:00:00.0000000+00:00','AuthorLogin':'editor','AuthorFullName':'Ed Itor','Assignments':[{'CynevexId':4," +
            "'SourceLanguageMapping':{'CynevexLanguage':'en-GB','CmsLanguage':'en'},'TargetLanguageMapping':{'CynevexLanguage':'de-DE','CmsLanguage':'de'}," +
            "'TranslatedItems':[{'ContentReference':'5','DocumentId':7,'Status':3,'SourceItemVersion':1}]}]}";

        /// <summary>
        /// Fields of that project: a block holds a list field that carries SerializedValue and an
        /// element description without $type, which the test expects to find removed and set to
        /// pocoElement after start-up.
        /// </summary>
        private const string FieldsJson = "{'ProjectId':'6f1c4d2e-8a51-4a43-9d55-3c2f1b0e7a10','Items':[{'ContentReference':'5','ExportedFieldDescriptions':[" +
            "{'$type':'block','Name':'Teaser','Fields':[{'$type':'list','Name':'Links','SerializedValue':'[1]','ListElementDescriptions':[{'Name':'Text'}]}]}]}]}";

        [Fact]
        public void StartUpMigratesDataOfAnOlderVersionAndOpensTheWebApi()
        {
            // This file becomes the new domain's configuration, as Web.config does for a site, so
            // the CMS reads these appSettings at start.
            var config = Path.Combine(Path.GetTempPath(), "aldalio-site-start.config");
            File.WriteAllText(config, "<configuration><appSettings><add key='AldaLio.Config.Endpoint' value='http://127.0.0.1:1/' />" +
                "<add key='AldaLio.Features.EnableNewProjectsOverview' value='true' /></appSettings></configuration>");
            // ApplicationBase is the test output directory, so the new domain loads the same
            // assemblies.
            var site = AppDomain.CreateDomain("site", null, new AppDomainSetup
            {
                ApplicationBase = Path.GetDirectoryName(typeof(SiteStartTests).Assembly.Location),
                ConfigurationFile = config
            });
            try
            {
                // StartSite is static, so the delegate enters the domain without any instance of
                // this class. Results come back through the domain's data slots as strings and a
                // bool.
                site.DoCallBack(StartSite);

                // Start-up has raised the stored version from the seeded 11.4.6.
                Assert.Equal("11.4.12.0", site.GetData("version"));
                Assert.Equal(true, site.GetData("completed"));
                var list = JObject.Parse((string)site.GetData("fields")).SelectToken("Items[0].ExportedFieldDescriptions[0].Fields[0]");
                Assert.Null(list["SerializedValue"]);
                Assert.Equal("pocoElement", (string)list["ListElementDescriptions"][0]["$type"]);
                Assert.Equal("Spring campaign", (string)JObject.Parse((string)site.GetData("api"))["projects"][0]["name"]);
                // The migration deletes the non-migratable stores after the CMS created them; start-up brings back only
                // the project jobs store, the others come back at their first use or at the next start.
                Assert.Equal("AldaLio.CheckoutMetadata,AldaLio.TemporaryProject,AldaLio.Basket", site.GetData("wipedStores"));
                // After the second start, no store listed in StoreName.All is missing.
                Assert.Equal("", site.GetData("missingStores"));
            }
            finally
            {
                // Unloading in finally drops the domain and the state the CMS kept in it, whether
                // or not the asserts passed.
                AppDomain.Unload(site);
            }
        }

        private static void StartSite()
        {
            // What the web host gives a site: an application path, and the site's assemblies for Web API's controllers.
            AppDomain.CurrentDomain.SetData(".appVPath", "/");
            // Controllers are found among the assemblies loaded in this domain.
            GlobalConfiguration.Configuration.Services.Replace(typeof(IAssembliesResolver), new DefaultAssembliesResolver());
            // en and de are the languages of the seeded assignment.
            Cms.AddLanguage("en");
            Cms.AddLanguage("de");
            // Storage stamped 11.4.6, so start-up migrates the seeded data.
            using (var versions = DynamicDataStoreFactory.Instance.GetStore(typeof(StorageVersionEntity)))
                versions.Save(new StorageVersionEntity { Version = "11.4.6" });
            // JObject.Parse(...).ToString() turns the single-quoted constant into standard
            // double-quoted JSON before it is stored.
            Seed("AldaLio.Project", new PropertyBag { ["ProjectId"] = new Guid("6f1c4d2e-8a51-4a43-9d55-3c2f1b0e7a10"), ["Json"] = JObject.Parse(ProjectJson).ToString() });
            Seed("AldaLio.ProjectFields", new PropertyBag { ["ProjectId"] = new Guid("6f1c4d2e-8a51-4a43-9d55-3c2f1b0e7a10"), ["Json"] = JObject.Parse(FieldsJson).ToString() });

            // Initializes the CMS with the connector's module, which runs the migration.
            Cms.Initialize(typeof(AldaLioConnectorModule).Assembly);

            var data = AppDomain.CurrentDomain;
            data.SetData("version", DynamicDataStoreFactory.Instance.GetStore(typeof(StorageVersionEntity)).LoadAll<StorageVersionEntity>().Single().Version);
            data.SetData("completed", DynamicDataStoreFactory.Instance.GetStore("AldaLio.Project").LoadAllAsPropertyBag().Single()["IsCompleted"]);
            data.SetData("fields", DynamicDataStoreFactory.Instance.GetStore("AldaLio.ProjectFields").LoadAllAsPropertyBag().Single()["Json"]);
            // Taken right after the first start: the connector's store names that no longer exist.
            data.SetData("wipedStores", MissingStores());

            // An in-memory Web API call as a plain editor principal with no roles reads the
            // completed overview without going through the network.
            var request = new HttpRequestMessage(HttpMethod.Get, "http://localhost/aldalio/api/projects/completed");
            request.SetRequestContext(new HttpRequestContext { Principal = new GenericPrincipal(new GenericIdentity("editor"), new string[0]) });
            using (var server = new HttpServer(GlobalConfiguration.Configuration))
                data.SetData("api", new HttpMessageInvoker(server).SendAsync(request, CancellationToken.None).Result.Content.ReadAsStringAsync().Result);

            // A second start on the same stores, to see which ones come back.
            Cms.Uninitialize();
            Cms.Initialize(typeof(AldaLioConnectorModule).Assembly);
            data.SetData("missingStores", MissingStores());
        }

        /// <summary>
        /// Reads the static All list of store names by reflection and returns, comma-joined, those
        /// for which GetStore gives null. An empty string means every store exists.
        /// </summary>
        private static string MissingStores()
        {
            var storeNames = (IEnumerable<string>)typeof(AldaLioConnectorModule).Assembly
                .GetType("AldaLio.Connectors.EpiServer.Repository.Entities.StoreName").GetProperty("All").GetValue(null);
            return string.Join(",", storeNames.Where(n => DynamicDataStoreFactory.Instance.GetStore(n) == null));
        }

        private static void Seed(string storeName, PropertyBag record)
        {
            // The store's property types come from the record's values, here Guid for ProjectId
            // and string for Json; the store is disposed after the save.
            using (var store = DynamicDataStoreFactory.Instance.CreateStore(storeName, record.ToDictionary(r => r.Key, r => r.Value.GetType())))
                store.Save(record);
        }
    }
}
