/*
 * End-to-end tests of the basket web services, run inside the site that the shared SiteFixture
 * hosts, as the user "editor" in role WebEditors. Call runs a service action with an argument
 * inside a request and returns the response as the status, a space and the body. Body, Text and
 * Selectable turn that response into JSON and into name-to-id maps of the items that can be
 * selected. The tests share the site's state (the basket session, stored settings and projects),
 * so some clear the basket session first and others restore what they change in finally blocks.
 * PreviewPage serves page previews on a free loopback port for the commit that packs previews.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Text;
using System.Threading.Tasks;
using System.Web;
using System.Web.Configuration;
using AldaLio.Connectors.EpiServer.Services;
using AldaLio.Tests.Support;
using EPiServer.Data.Dynamic;
using EPiServer.StandIn;
using Newtonsoft.Json.Linq;
using Xunit;

namespace AldaLio.Tests.EpiServer
{
    // An editor fills the temporary basket (Gadget.asmx, SmartAdd.asmx), views and commits it
    // (TemporaryBasket.asmx) and works with the basket (Basket.asmx, BasketState.asmx), in the site with its seeded
    // content: Home (3) with the block Spring teaser (4), the pages Contact (5) and About us (6, its text embeds the
    // teaser); Home is in en, de and sv, the others in en and de.
    public class BasketJobTests : IClassFixture<BasketJobTests.Site>
    {
        private const string Home = "3", Contact = "5", About = "6";
        private readonly SiteFixture site;

        /// <summary>
        /// Nested so xUnit can create it as the class fixture; the static constructor runs before
        /// the first instance, so the variable is set before the site starts.
        /// </summary>
        public class Site : SiteFixture
        {
            // As the web host runs the site: Mono reads "/path" as a relative URI, as .NET does (else as a file path).
            static Site() => Environment.SetEnvironmentVariable("MONO_URI_DOTNETRELATIVEORABSOLUTE", "true");
        }

        public BasketJobTests(Site site)
        {
            this.site = site;
        }

        [Fact]
        public void EditorAddsContentToTheTemporaryBasketAndCommitsTheChosenItems()
        {
            // Adding About us without subitems still brings in the teaser its text embeds.
            Assert.Equal("200 ", Call(id => Write(new Gadget().TryAddBasketItems(id, false, "en")), About));
            Assert.Equal(new[] { "About us", "Spring teaser" }, Selectable(TemporaryBasket()).Keys);
            // Home reports subitems and Contact none, which is why adding Home with subitems next
            // also brings in Contact.
            Assert.Equal("200 true", Call(id => Write(new Gadget().CheckPageSubitems(id, "en")), Home));
            Assert.Equal("200 false", Call(id => Write(new Gadget().CheckPageSubitems(id, "en")), Contact));

            // With subitems, Home adds itself and Contact, and the items already present are not
            // listed twice.
            Call(id => Write(new Gadget().TryAddBasketItems(id, true, "en")), Home);
            var tree = TemporaryBasket();
            // The tree's first node is a parent named Root, which cannot be selected, so
            // Selectable skips it.
            Assert.Equal("Root", (string)tree[0]["name"]);
            Assert.Equal(new[] { "About us", "Contact", "Home", "Spring teaser" }, Selectable(tree).Keys);

            // With the HTML preview drop folder set (the site's toggle, on for this commit), the commit first packs each
            // page's preview, as the site shows it, with its resources.
            var preview = Path.Combine(Path.GetTempPath(), Selectable(tree)["About us"] + ".zip");
            File.Delete(preview);
            using (var page = new PreviewPage())
            {
                // Points the site at the PreviewPage server and turns on the drop folder inside a
                // request, so the commit that follows packs previews.
                Assert.Equal("200 ", Call(url => { Cms.SiteUrl = url; WebConfigurationManager.AppSettings["AldaLio.Features.HtmlPreviewDropFolder"] = Path.GetTempPath(); }, page.Url));
                try
                {
                    // Contact is excluded by id, so About us, Home and the teaser are committed,
                    // which gives the item count of 3 checked afterwards.
                    Assert.Equal("200 ", Call(request => new TemporaryBasket().CommitTemporaryBasket(request), "{'ExcludedItemIds':['" + Selectable(tree)["Contact"] + "']}"));
                }
                finally
                {
                    // Reset in finally, so later tests do not commit with previews even if this
                    // commit fails.
                    Call(_ => { Cms.SiteUrl = null; WebConfigurationManager.AppSettings.Remove("AldaLio.Features.HtmlPreviewDropFolder"); });
                }
                using (var zip = Ionic.Zip.ZipFile.Read(preview))
                {
                    // The packed page's img src is rewritten to the image's name inside the zip,
                    // while the server sent "/logo.png".
                    var image = zip.EntryFileNames.Single(e => e.EndsWith(".png"));
                    Assert.Equal($"<html><body><img src=\"{image}\">About us</body></html>", new StreamReader(zip["index.html"].OpenReader()).ReadToEnd());
                }
            }
            // The commit empties the temporary basket and fills the basket, which is limited to
            // en.
            Assert.Empty(TemporaryBasket());
            Assert.Equal("200 {\"itemCount\":3,\"language\":\"en\"}", Call(_ => Write(new Gadget().GetCurrentBasket())));
            Assert.Equal("200 /App_Themes/Default/Images/flags/de.gif", Call(_ => Write(new Gadget().GetLanguageIconUrl("de"))));

            // Clearing the session empties the basket and drops its language.
            Call(_ => new Gadget().ClearBasketSession());
            Assert.Equal("200 {\"itemCount\":0,\"language\":null}", Call(_ => Write(new Gadget().GetCurrentBasket())));
        }

        [Fact]
        public void ContentInALanguageWithoutCultureMappingIsRefused()
        {
            // Removes the sv mapping by exact string replacement on the settings request; if the
            // fragment did not match, nothing would be removed. The original request is saved
            // again in finally.
            site.Call(request => new Settings().SaveSettings(request), SiteFixture.SettingsRequest.Replace(",{'CmsLanguage':{'Language':'sv'},'LwLanguage':'sv-SE'}", ""));
            try
            {
                // Gadget answers with a status and message, while SmartAdd throws; the exception
                // is caught and written so its message reaches the response.
                Assert.Equal("412 No AldaLio language is mapped to the language sv.", Call(id => Write(new Gadget().TryAddBasketItems(id, true, "sv")), Home));
                Assert.Equal("200 Culture mapping for 'sv' was not found.", Call(id =>
                {
                    try { new SmartAdd().ChangedItems("{'SourceLanguage':'sv','StartDate':'2000-01-01T00:00:00Z','RootItemId':'" + id + "'}"); }
                    catch (Connectors.Core.Exceptions.CultureMappingNotFoundException e) { Write(e.Message); }
                }, Home));
            }
            finally
            {
                site.Call(request => new Settings().SaveSettings(request), SiteFixture.SettingsRequest);
            }
        }

        [Fact]
        public void SmartAddFillsTheTemporaryBasketWithChangedMissingAndProjectItems()
        {
            // An early start date makes every item under Home count as changed. A start date
            // tomorrow finds none and leaves the temporary basket empty, so each call replaces the
            // basket's content.
            Call(id => new SmartAdd().ChangedItems("{'SourceLanguage':'en','StartDate':'2000-01-01T00:00:00Z','RootItemId':'" + id + "'}"), Home);
            Assert.Equal(new[] { "About us", "Contact", "Home", "Spring teaser" }, Selectable(TemporaryBasket()).Keys);
            Call(id => new SmartAdd().ChangedItems("{'SourceLanguage':'en','StartDate':'" + DateTime.UtcNow.AddDays(1).ToString("o") + "','RootItemId':'" + id + "'}"), Home);
            Assert.Empty(TemporaryBasket());

            // Home already has sv content, so only the other three items are missing in sv.
            Call(id => new SmartAdd().MissingItems("{'SourceLanguage':'en','TargetLanguage':'sv','RootItemId':'" + id + "','IncludeItemsBeingTranslated':true}"), Home);
            Assert.Equal(new[] { "About us", "Contact", "Spring teaser" }, Selectable(TemporaryBasket()).Keys);

            // About us is being translated into Swedish in a project: left out unless asked for, and the project's content.
            var project = Guid.NewGuid().ToString();
            // Stores an uncompleted project in the "AldaLio.Project" dynamic data store under a
            // new Guid, with one en-to-sv assignment holding item 6, About us.
            Call(id => DynamicDataStoreFactory.Instance.GetStore("AldaLio.Project").Save(new PropertyBag
            {
                ["ProjectId"] = new Guid(id), ["IsCompleted"] = false,
                ["Json"] = "{'Id':'" + id + "','CynevexId':42,'CynevexUrl':'http://127.0.0.1:1/projects/42','CreationDate':'2024-05-01T10:00:00.0000000+00:00'," +
                    "'Title':'Summer','Deadline':'2030-06-01T10:00:00.0000000+00:00','AuthorLogin':'editor','AuthorFullName':'','Assignments':[{'CynevexId':4," +
                    "'SourceLanguageMapping':{'CynevexLanguage':'en-GB','CmsLanguage':'en'},'TargetLanguageMapping':{'CynevexLanguage':'sv-SE','CmsLanguage':'sv'}," +
                    "'TranslatedItems':[{'ContentReference':'6','DocumentId':7,'Status':0,'SourceItemVersion':1}]}]}"
            }), project);
            // With items being translated left out, the stored project removes About us from the
            // result.
            Call(id => new SmartAdd().MissingItems("{'SourceLanguage':'en','TargetLanguage':'sv','RootItemId':'" + id + "','IncludeItemsBeingTranslated':false}"), Home);
            Assert.Equal(new[] { "Contact", "Spring teaser" }, Selectable(TemporaryBasket()).Keys);

            // The project's single item replaces the basket's content; an argument that is not a
            // project id gives 400 with an empty body.
            Assert.Equal("200 {\"totalCount\":1}", Call(id => new SmartAdd().AddProjectContent(id), project));
            Assert.Equal(new[] { "About us" }, Selectable(TemporaryBasket()).Keys);
            Assert.Equal("400 {}", Call(id => new SmartAdd().AddProjectContent(id), "not-a-project"));
        }

        [Fact]
        public void BasketShowsItsItemsTheirStateAndTheWordCountOfTheSelectedOnes()
        {
            // Starts from an empty session, so nothing from earlier tests is counted.
            Call(_ => new Gadget().ClearBasketSession());
            Call(id => new Gadget().TryAddBasketItems(id, false, "en"), About);
            Call(_ => new TemporaryBasket().CommitTemporaryBasket("{'ExcludedItemIds':[]}"));
            var basket = Body(Call(_ => new Basket().GetBasketContent()));
            Assert.Equal(new[] { "About us", "Spring teaser" }, Selectable(basket["basket"]).Keys);
            // Right after the commit both items are in processing and none is valid, and the
            // basket is limited to en.
            Assert.Equal("{'validCount':0,'failedCount':0,'processingCount':2}", Text(basket["basketState"]));
            Assert.Equal("200 {\"languageRestriction\":\"en\"}", Call(_ => new BasketState().GetBasketState()));

            // The validation job uploads the items to the platform (run as the scheduler does, until none is left in process:
            // one whose validation met a recoverable platform error waits for the next run); the words are counted on the
            // selected valid ones.
            for (var run = 0; run < 5 && !Text(Body(Call(_ => new Basket().GetBasketContent()))["basketState"]).Contains("'processingCount':0"); run++)
                Call(_ => Cms.RunJob("AldaLio: Validate Baskets"));
            Assert.Equal("{'validCount':2,'failedCount':0,'processingCount':0}", Text(Body(Call(_ => new Basket().RevalidateBasket()))["basketState"]));
            var all = (int)Body(Call(_ => new Basket().GetWordsCount()))["wordsCount"];
            var teaser = Selectable(basket["basket"])["Spring teaser"];
            // After the teaser is deselected, validCount drops to 1, so it counts only the
            // selected valid items.
            Assert.Equal("200 {\"basketState\":{\"validCount\":1,\"failedCount\":0,\"processingCount\":0}}",
                Call(id => new Basket().UpdateBasketItemSelection(id, false), teaser));
            var withoutTeaser = (int)Body(Call(_ => new Basket().GetWordsCount()))["wordsCount"];
            // The word count falls below the full count but stays above zero, because the About us
            // words remain.
            Assert.True(withoutTeaser > 0 && withoutTeaser < all, $"{withoutTeaser} of {all} words");
            // Finds the teaser node at any depth by name and reads its isSelected flag.
            Assert.False((bool)Body(Call(_ => new Basket().GetBasketContent()))["basket"].SelectToken("..children[?(@.name == 'Spring teaser')].isSelected"));
            // Id 999 is not in the basket, so the selection update answers 404.
            Assert.StartsWith("404", Call(id => new Basket().UpdateBasketItemSelection(id, true), "999"));

            Call(_ => new Gadget().ClearBasketSession());
            Assert.Equal("200 {\"languageRestriction\":null}", Call(_ => new BasketState().GetBasketState()));
        }

        /// <summary>
        /// Every call runs as "editor" in WebEditors, and the argument is handed to the action.
        /// </summary>
        private string Call(Action<string> call, string argument = null) => site.Call("editor", new[] { "WebEditors" }, call, argument);

        private static void Write(string text) => HttpContext.Current.Response.Write(text);

        /// <summary>
        /// Drops the status and the first space, leaving only the JSON body.
        /// </summary>
        private static JToken Body(string response) => JToken.Parse(response.Substring(response.IndexOf(' ') + 1));

        /// <summary>
        /// Compact JSON with single quotes, so the assertions can use single-quoted literals.
        /// </summary>
        private static string Text(JToken token) => token.ToString(Newtonsoft.Json.Formatting.None).Replace('"', '\'');

        private JArray TemporaryBasket() => (JArray)Body(Call(_ => new TemporaryBasket().GetTemporaryBasketContent()))["basket"];

        // The items the editor can select (not the tree's parents), by name: name to id.
        private static SortedDictionary<string, string> Selectable(JToken tree)
            => new SortedDictionary<string, string>(tree.SelectTokens("$..[?(@.canSelect == true)]").ToDictionary(i => (string)i["name"], i => (string)i["id"]));

        // The site's pages as its preview URLs show them, each with one image.
        private sealed class PreviewPage : IDisposable
        {
            private readonly HttpListener listener = new HttpListener();

            public string Url { get; }

            public PreviewPage()
            {
                // Port 0 makes the system pick a free port, and stopping the TcpListener frees
                // that port for the HttpListener to bind.
                var free = new System.Net.Sockets.TcpListener(IPAddress.Loopback, 0);
                free.Start();
                Url = $"http://127.0.0.1:{((IPEndPoint)free.LocalEndpoint).Port}/";
                free.Stop();
                listener.Prefixes.Add(Url);
                listener.Start();
                // Answers each request on a background task: paths ending in .png get the text
                // "PNG", and every other path gets a page with a /logo.png image and "About us" if
                // the path contains about-us.
                Task.Run(() =>
                {
                    while (listener.IsListening)
                    {
                        var context = listener.GetContext();
                        var path = context.Request.Url.AbsolutePath;
                        var body = path.EndsWith(".png") ? "PNG" : $"<html><body><img src=\"/logo.png\">{(path.Contains("about-us") ? "About us" : "Page")}</body></html>";
                        var bytes = Encoding.UTF8.GetBytes(body);
                        context.Response.OutputStream.Write(bytes, 0, bytes.Length);
                        context.Response.Close();
                    }
                });
            }

            /// <summary>
            /// Closing the listener turns IsListening false, so the loop ends after the request it
            /// is waiting for.
            /// </summary>
            public void Dispose() => listener.Close();
        }
    }
}
