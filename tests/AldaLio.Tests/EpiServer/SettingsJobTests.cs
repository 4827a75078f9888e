/*
 * Calls the connector's settings and reference-data services inside the site shared through
 * SiteFixture and checks their JSON answers. Responses arrive as "<status> <body>", and Body
 * requires a 200 and parses the rest. Saved settings are compared with the service's read-back
 * after the saved keys are turned to camelCase and the returned displayName properties are
 * removed. The platform-access test saves the fixture's settings back in a finally block, so the
 * other tests keep the right key.
 */
using System.Linq;
using AldaLio.Connectors.EpiServer.Services;
using AldaLio.Tests.Support;
using EPiServer;
using EPiServer.Core;
using EPiServer.ServiceLocation;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using Xunit;

namespace AldaLio.Tests.EpiServer
{
    // The connector's configuration (Settings.asmx), the platform's reference data (Languages.asmx,
    // CynevexItems.asmx, PlatformAccess.asmx), the translation settings trees (TranslationTrees.asmx) and an item's
    // fields (Items.asmx), called in the site as the site's users call them.
    public class SettingsJobTests : IClassFixture<SiteFixture>
    {
        /// <summary>
        /// Settings in the form SaveSettings reads: PascalCase keys and single-quoted strings, two
        /// language mappings, one disabled work area, and exclusions under the same names as the
        /// translation trees' ids.
        /// </summary>
        private const string Saved = "{'GeneralSettings':{'Key':'" + SiteFixture.Key + "'},'LanguageMappings':[{'CmsLanguage':{'Language':'en'},'LwLanguage':'en-GB'}," +
            "{'CmsLanguage':{'Language':'de'},'LwLanguage':'de-DE'}],'TerminologyMappings':[{'CynevexId':2,'Name':'Product names','IsDefault':true,'IsEnabled':true}]," +
            "'WorkAreaMappings':[{'CynevexId':2,'Name':'Marketing','IsDefault':false,'IsEnabled':true},{'CynevexId':3,'Name':'Technical','IsDefault':false,'IsEnabled':false}]," +
            "'ServiceMappings':[{'CynevexId':2,'Name':'Translation and review','IsDefault':true,'IsEnabled':true}]," +
            "'InvoicingAccountMappings':[{'CynevexId':2,'Name':'Stand-in account (USD)','IsDefault':true,'IsEnabled':true}]," +
            "'TranslationSettings':{'ExcludedPageTypePropertyIds':['1001','4@PageName'],'ExcludedBlockTypeIds':['5']},'EnableEpiserverProjects':true}";

        private readonly SiteFixture site;

        /// <summary>
        /// One SiteFixture instance is shared by the tests of this class.
        /// </summary>
        public SettingsJobTests(SiteFixture site)
        {
            this.site = site;
        }

        [Fact]
        public void AdministratorSavesTheSettingsAndReadsThemBack()
        {
            // A successful save answers 200 with an empty body.
            Assert.Equal("200 ", site.Call(request => new Settings().SaveSettings(request), Saved));

            var all = Body(site.Call(_ => new Settings().GetAllSettings()))["connectorSettings"];
            // Camel lowers the first letter of every saved key (LwLanguage becomes lwLanguage) and
            // Without drops displayName, so the read-back must match the saved settings value for
            // value.
            Assert.True(JToken.DeepEquals(Camel(JObject.Parse(Saved)), Without(all, "displayName")));
            var steps = Body(site.Call(_ => new Settings().GetProjectStepSettings()));
            // Only enabled work areas are offered in the project step, and Technical is saved as
            // disabled.
            Assert.Equal(new[] { "Marketing" }, steps["workAreaMappings"].Select(m => (string)m["name"]));
            // The mapped service comes first, followed by "Demo service", which is not among the
            // saved mappings.
            Assert.Equal(new[] { "Translation and review", "Demo service" }, steps["serviceMappings"].Select(m => (string)m["name"]));
            var languages = Body(site.Call(_ => new Settings().GetLanguageStepSettings()))["languageMappings"];
            Assert.Equal(new[] { "en:en-GB", "de:de-DE" }, languages.Select(m => m["cmsLanguage"]["language"] + ":" + m["lwLanguage"]));
            // de is mapped to a platform language and sv is not, so only the sv check fails, with
            // 412 and the unmapped value in the message.
            Assert.Equal("200 {}", site.Call(_ => new Settings().CheckConnectorConfiguration("de")));
            Assert.Equal("412 {\"errorMessage\":\"Couldn't map the source value 'sv' to a culture.\"}",
                site.Call(_ => new Settings().CheckConnectorConfiguration("sv")));

            // A body the service can't read: the call fails (the site answers 500) and the settings stay as they were.
            Assert.Throws<JsonReaderException>(() => site.Call(_ => new Settings().SaveSettings("key=other")));
            // The key from the first save is still in place.
            Assert.Equal(SiteFixture.Key, (string)Body(site.Call(_ => new Settings().GetAllSettings()))["connectorSettings"]["generalSettings"]["key"]);
        }

        [Fact]
        public void ReferenceDataComesFromThePlatformAndTheCms()
        {
            var languages = Body(site.Call(_ => new Languages().GetLanguages()));
            Assert.Contains("de-DE", languages["lwLanguages"].Values<string>());
            Assert.Equal(new[] { "en", "de", "sv" }, languages["cmsLanguages"].Select(l => (string)l["language"]));
            // Compared as text: the JSON is written compactly and its double quotes are replaced
            // by single ones to match the literal.
            Assert.Equal("[{'cynevexId':1,'name':'General'},{'cynevexId':2,'name':'Marketing'},{'cynevexId':3,'name':'Technical'}]",
                Body(site.Call(_ => new CynevexItems().GetWorkAreas())).ToString(Formatting.None).Replace('"', '\''));
            Assert.Equal(new[] { "Default terminology", "Product names" }, Names(site.Call(_ => new CynevexItems().GetTerminologies())));
            Assert.Equal(new[] { "Stand-in account", "Stand-in account (USD)" }, Names(site.Call(_ => new CynevexItems().GetInvoicingAccounts())));
            Assert.Equal(new[] { "Translation", "Translation and review" }, Names(site.Call(_ => new CynevexItems().GetServices())));
            // With the fixture's key, the platform grants access.
            Assert.Equal("200 {\"accessAllowed\":true}", site.Call(_ => new PlatformAccess().GetVerificationStatus()));

            // Saves a wrong key to see access refused; the finally block saves the fixture's
            // settings back so later tests run with the right key.
            site.Call(request => new Settings().SaveSettings(request), SiteFixture.SettingsRequest.Replace(SiteFixture.Key, "wrong-key"));
            try
            {
                Assert.Equal("200 {\"accessAllowed\":false}", site.Call(_ => new PlatformAccess().GetVerificationStatus()));
            }
            finally
            {
                site.Call(request => new Settings().SaveSettings(request), SiteFixture.SettingsRequest);
            }
        }

        [Fact]
        public void TranslationTreesListThePageAndBlockTypesWithTheirProperties()
        {
            // Two trees, pages first and blocks second, whose ids are the settings properties
            // under which excluded types and properties are saved.
            var trees = Body(site.Call(_ => new TranslationTrees().GetTranslationTrees()));

            Assert.Equal(new[] { "excludedPageTypePropertyIds:Pages", "excludedBlockTypeIds:Blocks" }, trees.Select(t => t["id"] + ":" + t["name"]));
            var article = trees[0]["nodes"].Single(n => (string)n["name"] == "ArticlePage")["children"];
            // A page type's own properties come first, followed by a "Metadata properties" node
            // that holds PageName and PageURLSegment.
            Assert.Equal(new[] { "Heading", "MainBody", "Teaser", "RelatedLinks", "Facts", "Metadata properties" }, article.Select(n => (string)n["name"]));
            Assert.Equal(new[] { "PageName", "PageURLSegment" }, article.Last()["children"].Select(n => (string)n["name"]));
            var teaser = trees[1]["nodes"].Single(n => (string)n["name"] == "TeaserBlock")["children"];
            Assert.Equal(new[] { "Heading", "Text" }, teaser.Select(n => (string)n["name"]));
        }

        [Fact]
        public void ItemFieldsAreTheTranslatableFieldsOfAPageVersion()
        {
            // Runs in the site: it finds "About us", takes its single German version and asks for
            // the fields of that version's work id.
            var fields = site.Call(_ =>
            {
                var loader = ServiceLocator.Current.GetInstance<IContentLoader>();
                var about = loader.GetDescendents(ContentReference.RootPage).Select(loader.Get<IContent>).Single(c => c.Name == "About us").ContentLink;
                var german = ServiceLocator.Current.GetInstance<IContentVersionRepository>().List(about, "de").Single().ContentLink;
                new Items().GetItemFields(about.ID.ToString(), "de", "de-DE", german.WorkID);
            });

            // The fields come as one flat list, with the metadata names first and the page's own
            // properties after them.
            Assert.Equal(new[] { "PageName", "PageURLSegment", "Heading", "MainBody", "Teaser", "RelatedLinks", "Facts" }, Body(fields)["fields"].Values<string>());
        }

        /// <summary>
        /// Requires a 200 answer and parses the body after the four-character prefix.
        /// </summary>
        private static JToken Body(string response)
        {
            Assert.StartsWith("200 ", response);
            return JToken.Parse(response.Substring(4));
        }

        private static string[] Names(string response) => Body(response).Select(i => (string)i["name"]).ToArray();

        /// <summary>
        /// Works on a deep copy, so the token passed in is left as it was. "$..name" finds
        /// properties of that name at any depth, and ToList collects them before removal starts.
        /// Each match's Parent is its JProperty, so the key and the value go together.
        /// </summary>
        private static JToken Without(JToken token, string name)
        {
            var copy = token.DeepClone();
            copy.SelectTokens("$.." + name).ToList().ForEach(t => t.Parent.Remove());
            return copy;
        }

        /// <summary>
        /// Rebuilds objects recursively with the first character of each key lowered; array
        /// elements are converted one by one, and other values are returned as they are.
        /// </summary>
        private static JToken Camel(JToken token)
        {
            if (token is JObject o)
                return new JObject(o.Properties().Select(p => new JProperty(char.ToLowerInvariant(p.Name[0]) + p.Name.Substring(1), Camel(p.Value))));
            return token is JArray a ? new JArray(a.Select(Camel)) : token;
        }
    }
}
