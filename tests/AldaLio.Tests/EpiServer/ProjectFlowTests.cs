/*
 * Runs the add-on's services and scheduled jobs in the site's own domain through SiteFixture.Call,
 * each call made as a named user, and gets results back by writing them to the response. In wraps
 * that call and drops the response's first word, Records reads the add-on's dynamic data stores as
 * JSON, and Find turns the name of a seed page into its id. Tests fill baskets with Add, run the
 * validation job with Validate and check out with Checkout. They then poll the stores with
 * WaitFor, since projects appear and imports complete only after a delay. The fixture switches
 * EnableEpiserverProjects on, so imported versions are attached to CMS projects.
 */
using System;
using System.Linq;
using System.Threading;
using System.Web;
using AldaLio.Connectors.Core.Project;
using AldaLio.Connectors.EpiServer.Initialization;
using AldaLio.Connectors.EpiServer.Services;
using AldaLio.Site;
using AldaLio.Tests.Support;
using EPiServer;
using EPiServer.Core;
using EPiServer.Data.Dynamic;
using EPiServer.DataAbstraction;
using EPiServer.DataAccess;
using EPiServer.Security;
using EPiServer.ServiceLocation;
using EPiServer.StandIn;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using Xunit;

namespace AldaLio.Tests.EpiServer
{
    // The add-on's main flow in the site: an editor's basket is validated by the scheduled job, checked out
    // into a project on the platform replacement, and the delivered translations are imported into the CMS. Each test
    // has an editor of its own (baskets and checkout data are per user); content is the site's seed.
    public class ProjectFlowTests : IClassFixture<ProjectFlowTests.Site>
    {
        public class Site : SiteFixture
        {
            public Site()
            {
                // Uses the fixture's settings request with CMS projects enabled; the import test
                // later expects an EpiProjectId on every assignment.
                Call(a => new Settings().SaveSettings(a), SettingsRequest.Replace("'EnableEpiserverProjects':false", "'EnableEpiserverProjects':true"));
            }
        }

        private readonly Site site;

        public ProjectFlowTests(Site site)
        {
            this.site = site;
        }

        [Fact]
        public void ValidationJobLeavesEachItemValidWithItsWordCountOrInvalidWithTheReason()
        {
            // Creates and publishes "Old news" as editor9; Write sends back the new id, which In
            // returns.
            string gone = In("editor9", a => Write(NewPage(a)), "Old news");
            Add("editor9", Find("About us"), Find("Contact"), gone);
            // Deleting the page after it was added leaves a basket item whose content no longer
            // exists.
            In("editor9", a => Repository.Delete(new ContentReference(int.Parse(a)), true, AccessLevel.NoAccess), gone);

            Assert.Equal("Basket validation job has finished.", Validate("editor9"));

            // Sorting by name fixes the order, so items[0] is "About us".
            var items = Basket("editor9").OrderBy(i => (string)i["Name"]).ToList();
            // Each entry reads Name:IsValid:WordCount:ErrorMessage; the deleted page is invalid,
            // with a reason and no word count.
            Assert.Equal(new[] { "About us:True:40:", "Contact:True:11:", "Old news:False::The item no longer exists.", "Spring teaser:True:10:" },
                items.Select(i => $"{i["Name"]}:{i["IsValid"]}:{i["WordCount"]}:{i["ErrorMessage"]}"));
            Assert.NotNull((int?)items[0]["DocumentId"]);
            // Expects at least one exported field description of type "list".
            Assert.Contains(items[0]["ExportedFieldDescriptions"], d => (string)d["$type"] == "list");
        }

        [Fact]
        public void CheckoutCreatesProjectsWithAnAssignmentPerTargetLanguageAndEmptiesTheBasket()
        {
            // Saves de and sv as targets; reading the data back adds their display names and
            // mapped platform languages.
            In("editor10", a => new CheckoutData().SaveCheckoutData(a), "{'CmsTargetLanguages':['de','sv'],'InvoicingAccountId':1,'WorkAreaId':1,'ServiceId':1,'TerminologyId':1,'Briefing':'Short'}");
            // Double quotes are swapped for single quotes, so the expected string needs no
            // escaping.
            Assert.Equal("{'workAreaId':1,'serviceId':1,'terminologyId':1,'invoicingAccountId':1,'briefing':'Short','targetLanguages':[{'cmsLanguage':{'language':'de','displayName':'German'},'lwLanguage':'de-DE'},{'cmsLanguage':{'language':'sv','displayName':'Swedish'},'lwLanguage':'sv-SE'}]}",
                In("editor10", a => new CheckoutData().GetCheckoutData()).Replace('"', '\''));

            // Each Checkout adds "About us" again, validates and creates one project, so the
            // basket is refilled before every call.
            Checkout("editor10", "Paid", a => new ProjectCreation().CreateProject(a));
            Checkout("editor10", "Demo", a => new ProjectCreation().CreateDemoProject(a));
            Checkout("editor10", "Raw MT", a => new ProjectCreation().CreateRawMachineTranslationProject(a));

            Assert.Empty(Basket("editor10"));
            foreach (var title in new[] { "Paid", "Demo", "Raw MT" })
            {
                // Polls the project store until the project with this title has been written.
                var project = WaitFor(() => Records("AldaLio.Project").FirstOrDefault(p => (string)p["Title"] == title));
                Assert.Equal(new[] { "de-DE", "sv-SE" }, project["Assignments"].Select(a => (string)a["TargetLanguageMapping"]["CynevexLanguage"]));
                Assert.All(project["Assignments"], a => Assert.Equal(Find("About us"), (string)a["TranslatedItems"].Single()["ContentReference"]));
                // Only the demo project is flagged as demo and gets a deadline within two minutes
                // of now; the others keep the three-day deadline from Request.
                Assert.Equal(title == "Demo", (bool)project["IsDemoMode"]);
                Assert.Equal(title == "Demo", ((DateTimeOffset)project["Deadline"] - DateTimeOffset.Now).Duration() < TimeSpan.FromMinutes(2));
                // 40 is the word count the validation job gives "About us".
                Assert.Equal(40, (int)project["WordCount"]);
            }
        }

        [Fact]
        public void CheckoutOfAnEmptyBasketCreatesNothingAndAPlatformErrorIsKeptOnTheTemporaryProject()
        {
            // editor10e has added nothing yet, so this request finds an empty basket and must
            // leave no record titled "Empty".
            In("editor10e", a => new ProjectCreation().CreateProject(a), Request("Empty", DateTime.UtcNow.AddDays(3), Find("About us")));
            // A deadline one day in the past; the platform refuses it, and the refusal is kept on
            // the temporary project.
            Checkout("editor10e", "Late", a => new ProjectCreation().CreateProject(a), DateTime.UtcNow.AddDays(-1));

            // Waits for the temporary project "Late" to carry an error message, not just to exist.
            var late = WaitFor(() => Records("AldaLio.TemporaryProject").FirstOrDefault(p => (string)p["Metadata"]["Title"] == "Late" && (string)p["ErrorMessage"] != null));
            Assert.Equal("Deadline must be a future date.", (string)late["ErrorMessage"]);
            Assert.Empty(Basket("editor10e"));
            // Searches every stored record's JSON text for the title.
            Assert.DoesNotContain(Records("AldaLio.Project").Concat(Records("AldaLio.TemporaryProject")), p => p.ToString().Contains("\"Empty\""));
        }

        [Fact]
        public void ImportJobImportsFinishedAssignmentsAsNewVersionsIntoCmsProjects()
        {
            // A project for "About us" and "Contact" with de and sv assignments.
            var project = CreatedProject("editor11", "Import", "Contact");
            foreach (var assignment in project["Assignments"])
                site.Platform.CallAsync("POST", $"standin/assignments/{assignment["CynevexId"]}/finish").Wait();

            In("admin", a => Write(Cms.RunJob(a)), "AldaLio: Import Projects");

            // The seed has "About us" and "Contact" in German (a new version is added, the published one stays) but not in
            // Swedish. Contact's empty Teaser fields stay empty.

            project = WaitFor(() => Records("AldaLio.Project").FirstOrDefault(p => (string)p["Title"] == "Import" && p["Assignments"].All(a => (int?)a["EpiProjectId"] != null)));
            foreach (var assignment in project["Assignments"])
            {
                // Every translated item of every assignment must end up Imported.
                Assert.All(assignment["TranslatedItems"], i => Assert.Equal(TranslatedItemStatus.Imported.Id, (int)i["Status"]));
                // Maps each content id to the "id_version" link of the version the import wrote.
                var links = assignment["TranslatedItems"].ToDictionary(i => (string)i["ContentReference"], i => $"{i["ContentReference"]}_{i["ImportedItemVersion"]}");
                string language = (string)assignment["TargetLanguageMapping"]["CynevexLanguage"], link = links[Find("About us")], contact = links[Find("Contact")];
                // Fields follow Page's order: name, heading, body, teaser heading and text,
                // related links, facts, contact page id and published flag; each text gets the
                // "[language]" prefix, the body's content link stays as it was, and False means
                // the new version is not published.
                Assert.Equal($"[{language}] About us|[{language}] About us|[{language}] <p>We make <em>good</em> things.</p><div data-contentlink=\"{Find("Spring teaser")}\"></div>|" +
                    $"[{language}] Who we are|[{language}] <p>A small team.</p>|[{language}] Contact/[{language}] Contact us|[{language}] Founded/[{language}] <p>In 1999.</p>,[{language}] Staff/[{language}] <p>Twelve people.</p>|{Find("Contact")}|False",
                    In("admin", a => Write(Page(a)), link));
                Assert.Equal($"[{language}] Contact|[{language}] Contact us|[{language}] <p>Write to us any time.</p>||||||False", In("admin", a => Write(Page(a)), contact));
                string cmsLanguage = (string)assignment["TargetLanguageMapping"]["CmsLanguage"];
                // The CMS project holds both items in the assignment's CMS language, sorted as
                // CmsProjectItems sorts them.
                Assert.Equal(contact + ":" + cmsLanguage + "," + link + ":" + cmsLanguage, In("admin", a => Write(CmsProjectItems(a)), (string)assignment["EpiProjectId"]));
            }
            // The published German heading is still the seed's, so the import only added a
            // version.
            Assert.Equal("Über uns", In("admin", a => Write(PublishedGermanHeading(a)), Find("About us")));
        }

        [Fact]
        public void MonitoringStartedAtSiteStartImportsAFinishedAssignmentAndMarksACancelledOne()
        {
            // A project for "About us" alone, with one assignment for de-DE and one for sv-SE.
            var project = CreatedProject("editor12", "Cancel");
            In("admin", a =>
            {
                // Uninitializing and initializing the modules again repeats a site start, which
                // should start the monitoring without the import job being run.
                Cms.Uninitialize();
                Cms.Initialize(typeof(AldaLioConnectorModule).Assembly, typeof(SiteContent).Assembly);
            });
            // Finishes the first assignment and cancels the second, de-DE and sv-SE in that order,
            // as the assertion below expects.
            site.Platform.CallAsync("POST", $"standin/assignments/{project["Assignments"][0]["CynevexId"]}/finish").Wait();
            site.Platform.CallAsync("POST", $"standin/assignments/{project["Assignments"][1]["CynevexId"]}/cancel").Wait();

            // Waits until no assignment's item is still in the Translating status.
            project = WaitFor(() => Records("AldaLio.Project").FirstOrDefault(p => (string)p["Title"] == "Cancel" && p["Assignments"].All(a => (int)a["TranslatedItems"][0]["Status"] != TranslatedItemStatus.Translating.Id)));
            Assert.Equal(new[] { $"de-DE:{TranslatedItemStatus.Imported.Id}", $"sv-SE:{TranslatedItemStatus.TranslationCancelled.Id}" }, project["Assignments"].Select(a => $"{a["TargetLanguageMapping"]["CynevexLanguage"]}:{a["TranslatedItems"][0]["Status"]}"));
        }

        private JToken CreatedProject(string user, string title, params string[] others)
        {
            // A null deadline makes Checkout use the three-day default.
            Checkout(user, title, a => new ProjectCreation().CreateProject(a), null, others);
            return WaitFor(() => Records("AldaLio.Project").FirstOrDefault(p => (string)p["Title"] == title));
        }

        // The editor adds the site's "About us" page (and the other pages named) to the basket, the validation job runs,
        // and the basket is checked out.
        private void Checkout(string user, string title, Action<string> create, DateTime? deadline = null, params string[] others)
        {
            // "About us" always comes first, followed by any other pages named, all turned into
            // ids.
            var ids = new[] { "About us" }.Concat(others).Select(Find).ToArray();
            Add(user, ids);
            Validate(user);
            // The request lists the same ids that were added and validated.
            In(user, create, Request(title, deadline ?? DateTime.UtcNow.AddDays(3), ids));
        }

        /// <summary>
        /// The deadline is written in round-trip ("o") format; the title goes into the JSON
        /// unescaped, so it must not contain a single quote.
        /// </summary>
        private string Request(string title, DateTime deadline, params string[] ids) =>
            $"{{'Title':'{title}','Items':['{string.Join("','", ids)}'],'ServiceId':1,'TerminologyId':1,'InvoicingAccountId':1,'WorkAreaId':1,'Briefing':'Short','DeliveryDate':'{deadline:o}','SourceLanguage':'en','CmsTargetLanguages':['de','sv']}}";

        // As in the gadget: each item goes to the temporary basket, which is committed into the editor's basket.
        private void Add(string user, params string[] ids)
        {
            foreach (var id in ids)
            {
                In(user, a => new Gadget().TryAddBasketItems(a, false, "en"), id);
                In(user, a => new TemporaryBasket().CommitTemporaryBasket(a), "{'ExcludedItemIds':[]}");
            }
        }

        // Runs the validation job as the scheduler would, until no item of the basket is left in process (an item whose
        // validation met a recoverable platform error waits for the next run).
        private string Validate(string user)
        {
            string message = null;
            // The job runs at least once and at most five times; another run follows while an item
            // is invalid but has no error message, which is how a pending item looks.
            for (var run = 0; run < 5 && (run == 0 || Basket(user).Any(i => !(bool)i["IsValid"] && i["ErrorMessage"].Type == JTokenType.Null)); run++)
                message = In("admin", a => Write(Cms.RunJob(a)), "AldaLio: Validate Baskets");
            return message;
        }

        /// <summary>
        /// The basket store keeps one record per owner, whose Json field holds the item array; a
        /// user without a record has an empty basket.
        /// </summary>
        private JArray Basket(string user) =>
            JArray.Parse((string)Records("AldaLio.Basket").FirstOrDefault(b => (string)b["Owner"] == user)?["Json"] ?? "[]");

        // The records of a store of the add-on (projects and temporary projects: their JSON, parsed).
        private JToken[] Records(string store) =>
            JArray.Parse(In("admin", a => Write(JsonConvert.SerializeObject(DynamicDataStoreFactory.Instance.GetStore(a)?.LoadAllAsPropertyBag() ?? new PropertyBag[0])), store))
                .Select(r => r["Json"] != null && store != "AldaLio.Basket" ? JObject.Parse((string)r["Json"]) : r).ToArray();

        /// <summary>
        /// Takes the first page under the root with this name; First throws if there is none.
        /// </summary>
        private string Find(string name) => In("admin", a => Write(Repository.GetDescendents(ContentReference.RootPage).First(r => Repository.Get<IContent>(r).Name == a).ID), name);

        private string In(string user, Action<string> call, string argument = null)
        {
            // admin is given the WebAdmins role and every other user no role.
            var response = site.Call(user, user == "admin" ? new[] { "WebAdmins" } : new string[0], call, argument);
            // Drops everything up to and including the first space, which comes before the written
            // result.
            return response.Substring(response.IndexOf(' ') + 1);
        }

        private static T WaitFor<T>(Func<T> find) where T : class
        {
            // Up to 120 tries 250 ms apart, about 30 seconds, before giving up with a
            // TimeoutException.
            for (var tries = 0; tries < 120; tries++, Thread.Sleep(250))
                if (find() is T found) return found;
            throw new TimeoutException();
        }

        // In the site's domain.
        private static IContentRepository Repository => ServiceLocator.Current.GetInstance<IContentRepository>();

        /// <summary>
        /// Values written here are the only results that reach the test, through the response In
        /// reads.
        /// </summary>
        private static void Write(object value) => HttpContext.Current.Response.Write(value);

        private static int NewPage(string name)
        {
            // Creates an English page under the first page below the root.
            var page = Cms.CreateContent<ArticlePage>(Repository.GetDescendents(ContentReference.RootPage).First(), name, "en");
            page.Heading = name;
            // Published without access checks; the id is what the test writes back.
            return Repository.Save(page, SaveAction.Publish, AccessLevel.NoAccess).ID;
        }

        private static string Page(string link)
        {
            var p = Repository.Get<ArticlePage>(ContentReference.Parse(link));
            // Missing link and fact lists become empty strings, and an unset contact page leaves
            // that field blank.
            return string.Join("|", p.Name, p.Heading, p.MainBody, p.Teaser.Heading, p.Teaser.Text, string.Join(",", p.RelatedLinks?.Select(l => l.Text + "/" + l.Title) ?? new string[0]),
                string.Join(",", p.Facts?.Select(f => f.Title + "/" + f.Text) ?? new string[0]), p.ContactPage?.ID, p.CheckPublishedStatus(PagePublishedStatus.Published));
        }

        private static string PublishedGermanHeading(string id)
        {
            // Reads the German version of the page, which is the published one.
            Repository.TryGet(new ContentReference(int.Parse(id)), System.Globalization.CultureInfo.GetCultureInfo("de"), out ArticlePage page);
            return page.Heading;
        }

        private static string CmsProjectItems(string projectId) =>
            string.Join(",", new ProjectRepository().ListItems(int.Parse(projectId)).Select(i => i.ContentLink + ":" + i.Language.Name).OrderBy(i => i));
    }
}
