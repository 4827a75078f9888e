/*
 * Exercises the older modal screens and ProjectWebservice.asmx over HTTP, as admin or editor,
 * against one shared Site. Service posts JSON to the add-on's asmx services. Page requests or
 * posts ModalWindows pages, rebuilding each form from the hidden and text inputs and selected
 * options of the last response, so hidden page state carries over from step to step. The fixture
 * saves one fixed set of settings when it is built, so every test works with the same mappings,
 * and baskets are filled through the services the gadget uses.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Http;
using System.Text.RegularExpressions;
using System.Threading;
using AldaLio.Tests.Support;
using Newtonsoft.Json;
using Xunit;

namespace AldaLio.Tests.EpiServer
{
    // The older screens (ShowBasket, ShowTransaction, ShowProjects, Support) and ProjectWebservice.asmx in the site as
    // `bash start.sh` runs it: assembled by stubs/Site/assemble.sh, served by the web host, against the platform
    // replacement; pages are requested and their forms posted over HTTP. editor walks the wizard, admin the rest.
    public class OlderScreensTests : IClassFixture<OlderScreensTests.Site>
    {
        private readonly Site site;

        public OlderScreensTests(Site site)
        {
            this.site = site;
        }

        [Fact]
        public void ShowTransactionCommitsTheTemporaryBasketIntoTheBasket()
        {
            // Puts content 5 into admin's temporary basket, which ShowTransaction then offers to
            // add.
            site.Service("admin", "Gadget.asmx/TryAddBasketItems", new { contentId = "5", withChildren = false, language = "en" });
            var page = site.Page("admin", "ShowTransaction.aspx");
            Assert.Contains("Add to the translation basket", page);

            // btnOkHidden is posted as a plain field with the value "Add", and the page handles it
            // as the confirm action.
            site.Page("admin", "ShowTransaction.aspx", page, "btnOkHidden", "Add");

            // The item has moved into the basket, whose content now lists it by name.
            Assert.Contains("\"name\":\"Contact\"", site.Service("admin", "Basket.asmx/GetBasketContent"));
            // A fresh request of the page no longer reports an empty basket.
            Assert.DoesNotContain("Items already in the basket: 0", site.Page("admin", "ShowTransaction.aspx"));
        }

        [Fact]
        public void ShowBasketCreatesTheProjectStepByStep()
        {
            site.Fill("editor", "6");
            // The validation job is started through the host and run again, up to ten times, until
            // the basket content reports no item still processing.
            for (int i = 0; i < 10 && !site.Service("editor", "Basket.asmx/GetBasketContent").Contains("\"processingCount\":0"); i++)
                site.Call("admin", HttpMethod.Get, "standin/jobs/run?name=AldaLio: Validate Baskets");
            const string wizard = "ShowBasketWindow/ShowBasket.aspx";

            var page = site.Page("editor", wizard);
            // The first Next leaves the basket step for the language step, which offers de as a
            // target.
            page = site.Page("editor", wizard, page, "btnNext", "Next");
            Assert.Contains("value=\"de\"", page);
            // Ticking the first target-language box (de) moves the wizard to the project step,
            // where the single service mapping, Translation, is preselected.
            page = site.Page("editor", wizard, page, "btnNext", "Next", "cblTargetLanguages$0", "de");
            Assert.Contains("<option selected=\"selected\" value=\"1\">Translation</option>", page);
            // "Q&A" checks that the ampersand survives a round trip: Page decodes values before
            // posting them, and the page encodes the value again when it shows it.
            page = site.Page("editor", wizard, page, "btnNext", "Next", "tbProjectName", "Q&A", "tbDeliveryDate", "2030-12-31 10:00", "tbBriefing", "Thanks");
            Assert.Contains("Root/Home/About us", page);
            // Back to the project step and on again: the title reads as it was typed.
            page = site.Page("editor", wizard, page, "btnBack", "Back");
            Assert.Contains("value=\"Q&amp;A\"", page);
            page = site.Page("editor", wizard, page, "btnNext", "Next");
            // The summary numbers the target languages; German is the only one chosen.
            Assert.Contains("1: German", page);
            page = site.Page("editor", wizard, page, "btnNext", "Confirm");
            Assert.Contains("The project is being created.", page);

            string projects = null;
            // The project is created in the background, so the list is polled every 500 ms, for up
            // to 30 seconds, until a German project appears; its correlationId then identifies it
            // for GetProjectDetails.
            for (int i = 0; i < 60 && !(projects = site.Service("editor", "Projects.asmx/GetProjectsInProgress")).Contains("\"targetLanguage\":\"de\""); i++)
                Thread.Sleep(500);
            Assert.Contains("\"briefing\":\"Thanks\"", site.Service("editor", "Projects.asmx/GetProjectDetails", new { projectId = Regex.Match(projects, "\"correlationId\":\"([^\"]+)").Groups[1].Value }));
            // The escaped quote shows that GetCurrentBasket returns JSON inside a JSON string; an
            // item count of 0 means the checkout emptied the basket.
            Assert.Contains("itemCount\\\":0", site.Service("editor", "Gadget.asmx/GetCurrentBasket"));
        }

        [Fact]
        public void ShowBasketStaysOnTheLanguageStepWithoutATargetLanguage()
        {
            site.Fill("admin", "3");
            var page = site.Page("admin", "ShowBasketWindow/ShowBasket.aspx");
            page = site.Page("admin", "ShowBasketWindow/ShowBasket.aspx", page, "btnNext", "Next");

            // A second Next is posted with no target language ticked.
            page = site.Page("admin", "ShowBasketWindow/ShowBasket.aspx", page, "btnNext", "Next");

            // The wizard stays on step 2 and shows the validation message.
            Assert.Contains("currentStep=\"2\"", page);
            Assert.Contains("Select at least one target language.", page);
        }

        [Fact]
        public void ShowProjectsShowsTheProjectsInProgressAndTheCompletedOnes()
        {
            var page = site.Page("admin", "ShowProjects/ShowProjects.aspx");
            Assert.Contains("Projects in progress", page);
            Assert.Contains("data-url=\"../../Services/ProjectWebservice.asmx/GetActiveProjects\"", page);

            // Posting __EVENTTARGET as lbCompleted does what a click on that link button does,
            // switching the list to completed projects.
            page = site.Page("admin", "ShowProjects/ShowProjects.aspx", page, "__EVENTTARGET", "lbCompleted");

            Assert.Contains("data-url=\"../../Services/ProjectWebservice.asmx/GetCompletedProjects\"", page);
            Assert.DoesNotContain("Projects in progress", page);
            Assert.StartsWith("{\"projects\":[", site.Service("admin", "ProjectWebservice.asmx/GetCompletedProjects"));
        }

        [Fact]
        public void SupportShowsItsMessageForTheProject()
        {
            var page = site.Page("admin", "Support.aspx?projectId=42 \"x\"");

            // The id is echoed with its quotes HTML-encoded.
            Assert.Contains("Something went wrong with project 42 &quot;x&quot;.", page);
        }

        [Fact]
        public void ProjectWebserviceFillsAndEmptiesTheTemporaryBasket()
        {
            // Puts content 4 into admin's temporary basket through the older service.
            site.Service("admin", "ProjectWebservice.asmx/TryAddBasketItems", new { contentId = "4", withChildren = false, language = "en" });
            Assert.Contains("\"name\":\"Spring teaser\"", site.Service("admin", "ProjectWebservice.asmx/GetLatestTransactionFancytree"));

            site.Service("admin", "ProjectWebservice.asmx/RemoveDocumentsFromTemporaryBasket", new { documentIds = new[] { "4" } });

            // Once id 4 is removed the tree is empty; StartsWith allows other fields after the
            // basket.
            Assert.StartsWith("{\"basket\":[]}", site.Service("admin", "ProjectWebservice.asmx/GetLatestTransactionFancytree"));
        }

        public class Site : HostedSite
        {
            /// <summary>
            /// Maps en to en-GB and de to de-DE, has one default entry in each other list, and
            /// turns Episerver projects off.
            /// </summary>
            private const string Settings = "{'GeneralSettings':{'Key':'older-screens'},'LanguageMappings':[{'CmsLanguage':{'Language':'en'},'LwLanguage':'en-GB'}," +
                "{'CmsLanguage':{'Language':'de'},'LwLanguage':'de-DE'}],'TerminologyMappings':[{'CynevexId':1,'Name':'Terms','IsDefault':true,'IsEnabled':true}]," +
                "'WorkAreaMappings':[{'CynevexId':1,'Name':'General','IsDefault':true,'IsEnabled':true}],'ServiceMappings':[{'CynevexId':1,'Name':'Translation','IsDefault':true,'IsEnabled':true}]," +
                "'InvoicingAccountMappings':[{'CynevexId':1,'Name':'Account','IsDefault':true,'IsEnabled':true}],'TranslationSettings':{'ExcludedPageTypePropertyIds':[],'ExcludedBlockTypeIds':[]},'EnableEpiserverProjects':false}";

            public Site() : base("older-screens")
            {
                // Saved once by admin when the fixture is built, before any test runs.
                Service("admin", "Settings.asmx/SaveSettings", new { request = Settings });
            }

            // Puts the content item (en, without sub-items) into the user's basket.
            public void Fill(string user, string contentId)
            {
                // Items enter the temporary basket first.
                Service(user, "Gadget.asmx/TryAddBasketItems", new { contentId, withChildren = false, language = "en" });
                // Committing with no excluded ids moves everything from the temporary basket into
                // the user's basket.
                Service(user, "TemporaryBasket.asmx/CommitTemporaryBasket", new { request = "{'ExcludedItemIds':[]}" });
            }

            /// <summary>
            /// When no body is given, {} is posted.
            /// </summary>
            public string Service(string user, string path, object body = null)
                => Call(user, HttpMethod.Post, "EPiServer/AldaLio.Connector/Services/" + path, JsonConvert.SerializeObject(body ?? new { }));

            // Requests a page of ModalWindows; with a page, posts its form with the fields changed by name/value pairs.
            public string Page(string user, string path, string page = null, params string[] fields)
            {
                path = "EPiServer/AldaLio.Connector/ModalWindows/" + path;
                if (page == null) return Call(user, HttpMethod.Get, path, null);
                var form = new Dictionary<string, string>();
                // Only hidden and text inputs are copied, so checkboxes must be given in fields;
                // values are HTML-decoded, e.g. Q&amp;A becomes Q&A.
                foreach (Match input in Regex.Matches(page, "<input type=\"(?:hidden|text)\"[^>]*>"))
                    form[Regex.Match(input.Value, " name=\"([^\"]+)\"").Groups[1].Value] = WebUtility.HtmlDecode(Regex.Match(input.Value, " value=\"([^\"]*)\"").Groups[1].Value);
                // The lazy run of options stops at the first option marked selected; a select
                // without one posts nothing.
                foreach (Match select in Regex.Matches(page, "<select name=\"([^\"]+)\"[^>]*>\\s*(?:<option[^>]*>[^<]*</option>\\s*)*?<option selected=\"selected\" value=\"([^\"]*)\""))
                    form[select.Groups[1].Value] = select.Groups[2].Value;
                // Unlike Admin in the settings tests, fields here can only set or overwrite
                // values.
                for (int i = 0; i + 1 < fields.Length; i += 2) form[fields[i]] = fields[i + 1];
                // The form is posted to the page path without its query string.
                return Call(user, HttpMethod.Post, path.Split('?')[0], new FormUrlEncodedContent(form));
            }
        }
    }
}
