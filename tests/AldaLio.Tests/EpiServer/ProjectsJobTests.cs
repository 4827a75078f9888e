using System;
using System.IO;
using System.Linq;
using System.Net.Http;
using System.Threading;
using System.Web;
using System.Web.Configuration;
using System.Web.Hosting;
using System.Web.Http;
using System.Web.Http.Controllers;
using AldaLio.Connectors.Core.Project;
using AldaLio.Connectors.Core.Repository;
using AldaLio.Connectors.EpiServer.Handlers;
using AldaLio.Connectors.EpiServer.Initialization;
using AldaLio.Connectors.EpiServer.Services;
using AldaLio.Tests.Support;
using EPiServer;
using EPiServer.Core;
using EPiServer.Data.Dynamic;
using EPiServer.ServiceLocation;
using EPiServer.StandIn;
using Ionic.Zip;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using Xunit;

namespace AldaLio.Tests.EpiServer
{
    // In the site: the projects overview (Projects.asmx, Web API), re-import (ProjectReimport.asmx,
    // Web API), restart of a failed project creation (ProjectRestart.asmx) and the fault report (ExceptionToZipHandler).
    public class ProjectsJobTests : IClassFixture<ProjectsJobTests.Site>
    {
        // Through the main flow: "Imported" (the site's "About us" into de and sv, delivered and imported) and "Late", a
        // project whose creation the platform refused (its deadline had passed).
        public class Site : SiteFixture
        {
            /// <summary>
            /// Correlation ids of the two projects, read back from the repository once the
            /// fixture's flow has produced them; Project matches them against each listed project's
            /// correlationId.
            /// </summary>
            public readonly string Imported, Late;

            /// <summary>
            /// The log file is started before any project exists, so the creation of "Imported" is
            /// written to the log that the fault report test zips.
            /// </summary>
            public Site()
            {
                // As the site's Web.config: the log file, and the Web API's projects overview switched on.
                In("admin", _ => AldaLio.Site.Global.StartLogFile(HttpRuntime.AppDomainAppPath));
                // Switches the projects overview feature on by setting its appSettings key to
                // "true" before any overview call.
                In("admin", a => WebConfigurationManager.AppSettings[a] = "true", "AldaLio.Features.EnableNewProjectsOverview");
                // A deadline three days ahead, which the platform accepts.
                Checkout("Imported", DateTime.UtcNow.AddDays(3));
                // Polls until a project titled "Imported" is in progress. While there is none, the
                // lookup writes nothing, the response stays a bare "200 " and Until keeps waiting.
                Imported = Until(() => In("admin", a => Write(Repository.GetProjectsInProgress().FirstOrDefault(p => p.Title == a)?.Id), "Imported"));
                // Writes the assignments' platform ids as a comma list, strips the "200 " prefix
                // and asks the platform to finish each one. For example, "200 4,5" gives "4" and
                // "5". Wait blocks, so every assignment is finished before the import job runs.
                foreach (var assignment in In("admin", a => Write(string.Join(",", Repository.FindProject(Guid.Parse(a)).Assignments.Select(s => s.CynevexId))), Imported).Substring(4).Split(','))
                    Platform.CallAsync("POST", $"standin/assignments/{assignment}/finish").Wait();
                // The import job runs once, now that the assignments are finished.
                In("admin", a => Write(Cms.RunJob(a)), "AldaLio: Import Projects");
                // Waits for the project to be marked completed; until then the call writes "" and
                // the response stays "200 ".
                Until(() => In("admin", a => Write(Repository.FindProject(Guid.Parse(a)).IsCompleted ? "yes" : ""), Imported));
                // A deadline a day in the past, which the platform refuses, so the project stays a
                // temporary one that carries an error.
                Checkout("Late", DateTime.UtcNow.AddDays(-1));
                // Only the temporary project titled "Late" that has HasError set is taken, so the
                // wait lasts until the refusal has been recorded.
                Late = Until(() => In("admin", a => Write(Repository.GetAllTemporaryProjects().FirstOrDefault(p => p.Metadata.Title == a && p.HasError)?.Id), "Late"));
            }

            // The editor adds "About us" to the basket (gadget, temporary basket), the validation job runs, the editor checks out.
            private void Checkout(string title, DateTime deadline)
            {
                // Finds the page named "About us" below the root and keeps its id without the "200
                // " prefix; First throws if no such page exists.
                var about = In("admin", a => Write(Content.GetDescendents(ContentReference.RootPage).First(r => Content.Get<IContent>(r).Name == a).ID), "About us").Substring(4);
                // The editor adds the page as a basket item in the en language.
                In("editor", a => new Gadget().TryAddBasketItems(a, false, "en"), about);
                // Commits the temporary basket with no item excluded.
                In("editor", a => new TemporaryBasket().CommitTemporaryBasket(a), "{'ExcludedItemIds':[]}");
                // As the scheduler runs it, until no item is left in process (one whose validation met a recoverable
                // platform error waits for the next run).
                for (var run = 0; run < 5 && (run == 0 || InProcess()); run++)
                    In("admin", a => Write(Cms.RunJob(a)), "AldaLio: Validate Baskets");
                // Creates the project from the checked-out page with target languages de and sv.
                // The UTC deadline is written in round-trip ("o") format, ending in Z.
                In("editor", a => new ProjectCreation().CreateProject(a), $"{{'Title':'{title}','Items':['{about}'],'ServiceId':1,'TerminologyId':1,'InvoicingAccountId':1," +
                    $"'WorkAreaId':1,'Briefing':'Short','DeliveryDate':'{deadline:o}','SourceLanguage':'en','CmsTargetLanguages':['de','sv']}}");
            }

            /// <summary>
            /// True while any of the editor's stored basket items is invalid but has no error
            /// message yet, that is, still awaiting validation. It serializes the basket store's
            /// property bags to JSON, keeps the bags whose Owner is "editor" and parses each bag's
            /// Json array of items. The call writes "yes" or nothing, so any response other than
            /// "200 " counts as still in process.
            /// </summary>
            private bool InProcess() => In("admin", a => Write(JArray.Parse(JsonConvert.SerializeObject(DynamicDataStoreFactory.Instance.GetStore("AldaLio.Basket").LoadAllAsPropertyBag()))
                .Where(b => (string)b["Owner"] == a).SelectMany(b => JArray.Parse((string)b["Json"])).Any(i => !(bool)i["IsValid"] && i["ErrorMessage"].Type == JTokenType.Null) ? "yes" : ""), "editor") != "200 ";

            // "<status> <body>" of the call in the site as the user (admin: role WebAdmins).
            public string In(string user, Action<string> call, string argument = null) => Call(user, user == "admin" ? new[] { "WebAdmins" } : new string[0], call, argument);

            /// <summary>
            /// Calls get up to 120 times, 250 ms apart (about 30 s). It returns the body of the
            /// first response that is not a bare "200 ", for example "abc" from "200 abc". A
            /// non-200 status also ends the wait, with its four-character prefix stripped the same
            /// way. After the last try it throws TimeoutException.
            /// </summary>
            private static string Until(Func<string> get)
            {
                // The sleep sits in the loop's increment, so it follows each empty try and the
                // first try runs at once.
                for (var tries = 0; tries < 120; tries++, Thread.Sleep(250))
                    if (get() is var response && response != "200 ") return response.Substring(4);
                throw new TimeoutException();
            }
        }

        private readonly Site site;

        /// <summary>
        /// xUnit creates one Site for this class and passes the same instance to each test. All
        /// tests see the two projects, including any changes an earlier test made to them.
        /// </summary>
        public ProjectsJobTests(Site site)
        {
            this.site = site;
        }

        [Fact]
        public void OverviewListsProjectsInProgressFailedAndCompletedWithTheirAssignmentsAndDocuments()
        {
            // The refused project is listed among those in progress with status error, the
            // platform's message and its source language.
            var late = Project(Body(Asmx(_ => new Projects().GetProjectsInProgress())), site.Late);
            Assert.Equal("error:Deadline must be a future date.:en", $"{late["status"]}:{late["errorMessage"]}:{late["sourceLanguage"]}");
            // The imported project is listed as completed, with its title and the invoicing
            // account id 1 given at creation.
            var imported = Project(Body(Asmx(_ => new Projects().GetCompletedProjects())), site.Imported);
            Assert.Equal("success:Imported:1", $"{imported["status"]}:{imported["name"]}:{imported["invoicingAccountId"]}");
            // Both projects came from en, so filtering by "en" lists Imported and filtering by
            // "sv" lists nothing.
            Assert.Equal("success", (string)Project(Body(Asmx(a => new Projects().GetAllProjects(a), "en")), site.Imported)["status"]);
            Assert.Empty(Body(Asmx(a => new Projects().GetAllProjects(a), "sv"))["projects"]);

            // Each assignment gives its target language, its status and its first document's
            // source and target paths; the target path is the language branch of the same page.
            var assignments = Body(Asmx(a => new Projects().GetAssignments(Guid.Parse(a)), site.Imported))["assignments"];
            Assert.Equal(new[] { "de:finished:Root/Home/About us>Root/Home/[de-DE] About us", "sv:finished:Root/Home/About us>Root/Home/[sv-SE] About us" },
                assignments.Select(a => $"{a["targetLanguage"]}:{a["status"]}:{a["documents"][0]["sourcePath"]}>{a["documents"][0]["targetPath"]}"));
            // Late never reached the platform, so both of its assignments read failed and their
            // documents notStarted.
            Assert.Equal(new[] { "failed:notStarted", "failed:notStarted" }, Body(Asmx(a => new Projects().GetAssignments(Guid.Parse(a)), site.Late))["assignments"]
                .Select(a => $"{a["status"]}:{a["documents"][0]["status"]}"));
            // An unknown project id answers 404 with an empty JSON object.
            Assert.Equal("404 {}", Asmx(a => new Projects().GetAssignments(Guid.Parse(a)), Guid.NewGuid().ToString()));
            // Details give the target languages and the briefing, and they read the same for a
            // created project and for a refused one.
            Assert.Equal("de,sv:Short", Details(site.Imported));
            Assert.Equal("de,sv:Short", Details(site.Late));

            // The Web API's in-progress and completed lists place the two projects as the asmx
            // service does.
            Assert.Equal("error", (string)Project(Body(Api("GET aldalio/api/projects/in-progress")), site.Late)["status"]);
            Assert.Equal("success", (string)Project(Body(Api("GET aldalio/api/projects/completed")), site.Imported)["status"]);
        }

        [Fact]
        public void DeliveredDocumentIsImportedAgainThroughTheServiceAndTheWebApi()
        {
            // Reads ids from the imported project's assignments in the order the overview test
            // shows, de first and sv second; the document id and target URL come from the de
            // assignment's first document.
            var assignments = Body(Asmx(a => new Projects().GetAssignments(Guid.Parse(a)), site.Imported))["assignments"];
            string de = (string)assignments[0]["cynevexId"], sv = (string)assignments[1]["cynevexId"], document = (string)assignments[0]["documents"][0]["cynevexId"];
            string imported = (string)assignments[0]["documents"][0]["targetUrl"];

            // Re-imports the de document through the asmx service. The answer is the whole
            // project, in which only the de document changes to reImported.
            var project = Body(Asmx(a => new ProjectReimport().ReImportDocument(a), $"{{'ProjectId':'{site.Imported}','AssignmentId':{de},'DocumentId':{document},'TargetLanguage':'de'}}"));
            Assert.Equal(new[] { "reImported", "imported" }, project["assignments"].Select(a => (string)a["documents"][0]["status"]));
            // The same document id is then sent with the sv assignment through the Web API's PUT;
            // afterwards both documents read reImported and keep the source page's path.
            project = Body(Api($"PUT aldalio/api/projects/{site.Imported}/assignments/{sv}/documents/{document}"));
            Assert.Equal(new[] { "reImported:Root/Home/About us", "reImported:Root/Home/About us" }, project["assignments"].Select(a => $"{a["documents"][0]["status"]}:{a["documents"][0]["sourcePath"]}"));
            // A new version of the German branch.
            Assert.NotEqual(imported, (string)project["assignments"][0]["documents"][0]["targetUrl"]);

            // An unknown project gives 404 and a request without TargetLanguage gives 400, each
            // with an empty object as body.
            Assert.Equal("404 {}", Asmx(a => new ProjectReimport().ReImportDocument(a), $"{{'ProjectId':'{Guid.NewGuid()}','AssignmentId':{de},'DocumentId':{document},'TargetLanguage':'de'}}"));
            Assert.Equal("400 {}", Asmx(a => new ProjectReimport().ReImportDocument(a), $"{{'ProjectId':'{site.Imported}','AssignmentId':{de},'DocumentId':{document}}}"));
            // The Web API refuses the same cases by status: an unknown project with 404 and
            // document id 0 with 400.
            Assert.StartsWith("404 ", Api($"PUT aldalio/api/projects/{Guid.NewGuid()}/assignments/{de}/documents/{document}"));
            Assert.StartsWith("400 ", Api($"PUT aldalio/api/projects/{site.Imported}/assignments/{de}/documents/0"));
        }

        [Fact]
        public void FailedProjectCreationRunsAgainWhileOneUnderCreationOrUnknownIsRefused()
        {
            // The refused project again, now with a deadline to come (as when the platform could not be reached), and
            // the same under creation.
            string failed = Guid.NewGuid().ToString(), creating = Guid.NewGuid().ToString();
            // Copies the refused project under a new id, with its deadline moved ahead and an
            // error message kept, so it counts as a failed creation.
            site.In("admin", a => CopyTemporaryProject(a), $"{site.Late}|{failed}|Retried|Translation agency services are not available.");
            // The empty last part leaves this copy without an error message; this is the copy the
            // restart refuses below with 412.
            site.In("admin", a => CopyTemporaryProject(a), $"{site.Late}|{creating}|Creating|");

            // Restarting the failed copy creates it on the platform. It turns inProgress under its
            // new title, with two assignments (de and sv) and a positive platform id.
            var restarted = Body(Asmx(a => new ProjectRestart().RestartProjectCreation(Guid.Parse(a)), failed))["project"];
            Assert.Equal("inProgress:Retried:2", $"{restarted["status"]}:{restarted["name"]}:{restarted["assignments"].Count()}");
            Assert.True((int)restarted["cynevexId"] > 0);
            // A second restart of the same id answers with the project still in progress rather
            // than an error.
            Assert.Equal("inProgress", (string)Body(Asmx(a => new ProjectRestart().RestartProjectCreation(Guid.Parse(a)), failed))["project"]["status"]);
            // The copy without an error is refused with 412 and an unknown id with 404, each with
            // its message in the body.
            Assert.Equal("412 {\"errorMessage\":\"Project have already been created.\"}", Asmx(a => new ProjectRestart().RestartProjectCreation(Guid.Parse(a)), creating));
            Assert.Equal("404 {\"errorMessage\":\"Project doesn't exist.\"}", Asmx(a => new ProjectRestart().RestartProjectCreation(Guid.Parse(a)), Guid.NewGuid().ToString()));
        }

        [Fact]
        public void FaultReportZipsTheProjectTheSettingsAndTheLog()
        {
            // Runs the handler in the site as admin; the body after the "200 " prefix is the
            // base64 of the zip.
            var response = site.In("admin", a => Zip(a), site.Imported);
            using (var zip = ZipFile.Read(new MemoryStream(Convert.FromBase64String(response.Substring(4)))))
            {
                // The entries appear in this order: the project, the connector settings and the
                // log file that the fixture started.
                Assert.Equal(new[] { "Project.xml", "Settings.xml", "EPiServer.log" }, zip.Select(e => e.FileName));
                Assert.Contains("<Title>Imported</Title>", Text(zip["Project.xml"]));
                // The settings entry carries the connection key that the fixture configured.
                Assert.Contains($"<ConnectionKey>{SiteFixture.Key}</ConnectionKey>", Text(zip["Settings.xml"]));
                Assert.Contains($"Project 'Imported' ({site.Imported}) created.", Text(zip["EPiServer.log"]));
            }
        }

        /// <summary>
        /// Service calls run as editor, without the WebAdmins role.
        /// </summary>
        private string Asmx(Action<string> call, string argument = null) => site.In("editor", call, argument);

        /// <summary>
        /// Web API calls also run as editor; the request text is "&lt;verb&gt; &lt;path&gt;".
        /// </summary>
        private string Api(string request) => site.In("editor", a => WebApi(a), request);

        /// <summary>
        /// Returns "&lt;target languages joined by commas&gt;:&lt;briefing&gt;", for example
        /// "de,sv:Short" for both fixture projects.
        /// </summary>
        private string Details(string id)
        {
            var details = Body(Asmx(a => new Projects().GetProjectDetails(Guid.Parse(a)), id));
            return $"{string.Join(",", details["cmsTargetLanguages"])}:{details["briefing"]}";
        }

        /// <summary>
        /// Strips "200 " when it is present and requires the rest to be a JSON object. A response
        /// with any other status keeps its prefix, so it cannot parse to a JObject and the test
        /// fails at this point.
        /// </summary>
        private static JObject Body(string response) => Assert.IsType<JObject>(JToken.Parse(response.Substring(response.StartsWith("200 ") ? 4 : 0)));

        /// <summary>
        /// Single requires exactly one listed project with that correlation id and throws on none
        /// or several.
        /// </summary>
        private static JToken Project(JObject response, string id) => response["projects"].Single(p => (string)p["correlationId"] == id);

        /// <summary>
        /// Extracts the entry into memory and decodes it as UTF-8 text.
        /// </summary>
        private static string Text(ZipEntry entry)
        {
            var bytes = new MemoryStream();
            entry.Extract(bytes);
            return System.Text.Encoding.UTF8.GetString(bytes.ToArray());
        }

        // In the site's domain.
        private static IProjectRepository Repository =>
            (IProjectRepository)Activator.CreateInstance(typeof(AldaLioConnectorModule).Assembly.GetType("AldaLio.Connectors.EpiServer.Repository.EpiProjectRepository"), true);

        /// <summary>
        /// Resolved from the service locator on each access.
        /// </summary>
        private static IContentRepository Content => ServiceLocator.Current.GetInstance<IContentRepository>();

        /// <summary>
        /// Writes into the current request's response, which becomes the body part of In's result.
        /// HttpContext.Current must be set, as it is inside a call run through In.
        /// </summary>
        private static void Write(object value) => HttpContext.Current.Response.Write(value);

        // "<source id>|<new id>|<title>|<error message, none: under creation>"
        private static void CopyTemporaryProject(string argument)
        {
            // For example, "<Late id>|<new id>|Retried|Translation agency services are not
            // available." gives a copy titled Retried that carries that message. A trailing "|"
            // leaves parts[3] as "".
            var parts = argument.Split('|');
            var source = Repository.FindTemporaryProject(Guid.Parse(parts[0]));
            var metadata = source.Metadata.Clone();
            metadata.Title = parts[2];
            // Three days from now, so the platform accepts the deadline on restart, unlike Late's
            // past one.
            metadata.Deadline = DateTimeOffset.Now.AddDays(3);
            // The copy keeps the source's items and word count and is saved under the new id.
            Repository.SaveTemporaryProject(new TemporaryProject(Guid.Parse(parts[1]), metadata, source.Items.ToList(), DateTimeOffset.Now, source.WordsNumber, false, parts[3], null));
        }

        // "<verb> <path>" through the site's Web API configuration, signed in as the caller.
        private static void WebApi(string request)
        {
            // Splits "<verb> <path>" at the space. The host only serves as a base for the route,
            // because the request goes to an in-memory server and not over the network.
            var message = new HttpRequestMessage(new HttpMethod(request.Split(' ')[0]), "http://127.0.0.1/" + request.Split(' ')[1]);
            // The principal is the site user of the current call, so the controllers see the same
            // user as the asmx calls.
            message.SetRequestContext(new HttpRequestContext { Principal = HttpContext.Current.User });
            using (var server = new HttpServer(GlobalConfiguration.Configuration))
            {
                var response = new HttpMessageInvoker(server).SendAsync(message, CancellationToken.None).Result;
                // Copies the status code, so In reports the API's own status, for example 404 for
                // an unknown project.
                HttpContext.Current.Response.StatusCode = (int)response.StatusCode;
                Write(response.Content?.ReadAsStringAsync().Result);
            }
        }

        // The handler's response (base64), as the site's ExceptionToZip.axd?projectId=<id> answers it.
        private static void Zip(string projectId)
        {
            // A worker request for the handler's page with "projectId=<id>" as its query string,
            // wrapped in a fresh HttpContext.
            var request = new ZipRequest(projectId);
            var context = new HttpContext(request);
            new ExceptionToZipHandler().ProcessRequest(context);
            // Flush pushes the buffered response into the worker request, whose
            // SendResponseFromMemory collects the bytes in Body.
            context.Response.Flush();
            // Base64 keeps the binary zip intact inside the text body that In returns.
            Write(Convert.ToBase64String(request.Body.ToArray()));
        }

        private class ZipRequest : SimpleWorkerRequest
        {
            public readonly MemoryStream Body = new MemoryStream();

            /// <summary>
            /// The base call takes the page, the query and an output writer. TextWriter.Null
            /// discards that output, because the bytes are taken from SendResponseFromMemory
            /// instead.
            /// </summary>
            public ZipRequest(string projectId) : base("EPiServer/AldaLio.Connector/ExceptionToZip.axd", "projectId=" + projectId, TextWriter.Null)
            {
            }

            public override void SendResponseFromMemory(byte[] data, int length) => Body.Write(data, 0, length);
        }
    }
}
