/*
 * Drives the older admin settings page and the five mapping import jobs end to end over HTTP
 * through one shared Site. Each test first resets the stored settings with SaveSettings, so
 * mappings saved by an earlier test cannot carry over. It then acts as a user, either posting the
 * page's form through Admin or starting a job by name through the host's jobs/run route, and reads
 * the outcome back through Settings. Admin rebuilds the browser's form post by scraping the
 * returned HTML, so the tests rely on the page's label texts and attribute order.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Http;
using System.Text.RegularExpressions;
using AldaLio.Tests.Support;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using Xunit;

namespace AldaLio.Tests.EpiServer
{
    // The older settings page (Pages/Admin.aspx) and the five mapping upkeep jobs in the site as `bash start.sh` runs
    // it: assembled by stubs/Site/assemble.sh, served by the web host against the platform replacement; the page is
    // requested and its form posted over HTTP, the jobs run through the host's "run now" (the CMS's job registry).
    public class OlderScreensSettingsTests : IClassFixture<OlderScreensSettingsTests.Site>
    {
        /// <summary>
        /// The key that every SaveSettings call stores and the fixture's base constructor receives;
        /// the refusal test checks that it survives a rejected save.
        /// </summary>
        private const string Key = "FULL-0a1b2c3d-0a1b-0a1b-0a1b-0a1b2c3d4e5f";
        /// <summary>
        /// Mapping lists in the single-quoted JSON the settings service parses, all five empty;
        /// SaveSettings splices this between GeneralSettings and TranslationSettings.
        /// </summary>
        private const string NoMappings = "'LanguageMappings':[],'TerminologyMappings':[],'WorkAreaMappings':[],'ServiceMappings':[],'InvoicingAccountMappings':[]";
        private readonly Site site;

        public OlderScreensSettingsTests(Site site)
        {
            this.site = site;
        }

        [Fact]
        public void AdminSavesTheKeyMappingsAndExclusions()
        {
            site.SaveSettings(NoMappings);
            // editor does not have the admin rights, so the page answers 401 instead of rendering
            // the form.
            Assert.Equal(HttpStatusCode.Unauthorized, site.Send("editor", HttpMethod.Get, Site.AdminPath).StatusCode);
            var page = site.Admin("admin");
            // Reads the input name in the row labelled "ArticlePage: Facts"; the post below gives
            // it a null value, so Admin drops it from the form as if the box were unticked.
            var facts = Regex.Match(page, "ArticlePage: Facts</span></td>\\s*<td><input [^>]*name=\"([^\"]+)\"").Groups[1].Value;
            // Group 1 is the name of the Marketing row's checkbox; groups 2 and 3 are the name and
            // value of the radio in the next cell, all read from that row's markup.
            var marketing = Regex.Match(page, "Marketing</span></td>\\s*<td><input [^>]*name=\"([^\"]+)\"[^>]*/></td>\\s*<td><span><input [^>]*name=\"([^\"]+)\" value=\"([^\"]+)\"");
            // All work-area radios share one name, so only one work area can be posted as the
            // default.
            Assert.Single(Regex.Matches(page, "type=\"radio\" name=\"([^\"]*WorkAreas[^\"]*)\"").Cast<Match>().Select(m => m.Groups[1].Value).Distinct());

            // The pairs set the first culture's dropdown to en-GB, untick Facts, tick Marketing,
            // select its radio and press SaveBtn; every other field is posted as the page rendered
            // it.
            site.Admin("admin", page, "RptCultures$ctl00$DdlCynevexLanguage", "en-GB", facts, null, marketing.Groups[1].Value, "on",
                marketing.Groups[2].Value, marketing.Groups[3].Value, "SaveBtn", "Save");

            // The stored settings come back with lowerCamel names, although SaveSettings sent
            // PascalCase names.
            var settings = site.Settings()["connectorSettings"];
            Assert.Equal(Key, (string)settings["generalSettings"]["key"]);
            // The save started with no language mappings and only the first culture row was set,
            // so the en mapping must be the only one.
            Assert.Equal("en:en-GB", string.Join(",", settings["languageMappings"].Select(m => m["cmsLanguage"]["language"] + ":" + m["lwLanguage"])));
            // Expects id, name and isDefault of the single saved work area, built from the ticked
            // box and the chosen radio.
            Assert.Equal("2 Marketing True", string.Join(",", settings["workAreaMappings"].Select(m => $"{m["cynevexId"]} {m["name"]} {m["isDefault"]}")));
            Assert.Single(settings["translationSettings"]["excludedPageTypePropertyIds"]);
        }

        [Fact]
        public void AdminRefusesAWrongKeyAndEndpoint()
        {
            site.SaveSettings(NoMappings);

            // The inner call fetches the page, and the outer call posts it back with a malformed
            // key and endpoint.
            var page = site.Admin("admin", site.Admin("admin"), "tbConnectionKey", "my key", "tbConnectionEndpoint", "not a url", "SaveBtn", "Save");

            Assert.Contains("The connection key was rejected.", page);
            Assert.Contains("The endpoint is not a valid URL.", page);
            // The stored key is unchanged, so the rejected post did not overwrite it.
            Assert.Equal(Key, (string)site.Settings()["connectorSettings"]["generalSettings"]["key"]);
        }

        // Each job drops the mappings of platform items that are gone (id 9, language fy-NL) and keeps the others.
        [Theory]
        [InlineData("AldaLio: Import cultures from Cynevex", "languageMappings", "en-GB,de-DE", " cultures, checked 3 language mappings and removed 1.")]
        [InlineData("AldaLio: Import invoicing accounts from Cynevex", "invoicingAccountMappings", "2", "Found 2 invoicing accounts, checked 2 mappings and removed 1.")]
        [InlineData("AldaLio: Import products from Cynevex", "serviceMappings", "1", "Found 2 products, checked 2 mappings and removed 1.")]
        [InlineData("AldaLio: Import terminologies from Cynevex", "terminologyMappings", "2", "Found 2 terminologies, checked 2 mappings and removed 1.")]
        [InlineData("AldaLio: Import work areas from Cynevex", "workAreaMappings", "1", "Found 3 work areas, checked 2 mappings and removed 1.")]
        public void ImportJobRemovesMappingsOfItemsNoLongerOnThePlatform(string job, string mappings, string kept, string message)
        {
            // Every list holds one entry the platform still knows and one with id 9 (fy-NL for
            // languages), so each job should remove exactly one mapping.
            site.SaveSettings("'LanguageMappings':[{'CmsLanguage':{'Language':'en'},'LwLanguage':'en-GB'},{'CmsLanguage':{'Language':'de'},'LwLanguage':'de-DE'}," +
                "{'CmsLanguage':{'Language':'sv'},'LwLanguage':'fy-NL'}],'TerminologyMappings':[" + Items(2) + "],'WorkAreaMappings':[" + Items(1) + "]," +
                "'ServiceMappings':[" + Items(1) + "],'InvoicingAccountMappings':[" + Items(2) + "]");

            // Job names contain spaces and a colon, so they are escaped for the query string.
            var response = site.Send("admin", HttpMethod.Get, "standin/jobs/run?name=" + Uri.EscapeDataString(job));

            // EndsWith allows text before the job's result; for cultures only the part after the
            // count of cultures found is fixed.
            Assert.EndsWith(message, response.Content.ReadAsStringAsync().Result);
            var saved = site.Settings()["connectorSettings"][mappings];
            // Language mappings are identified by lwLanguage and the others by cynevexId; ?? takes
            // whichever is present, e.g. "en-GB,de-DE" for the cultures job.
            Assert.Equal(kept, string.Join(",", saved.Select(m => m["lwLanguage"] ?? m["cynevexId"])));
        }

        /// <summary>
        /// Two mapping entries: one with the given id, which is kept, and one with id 9, which the
        /// jobs remove.
        /// </summary>
        private static string Items(int id) => $"{{'CynevexId':{id},'Name':'Kept','IsEnabled':true}},{{'CynevexId':9,'Name':'Gone','IsEnabled':true}}";

        public class Site : HostedSite
        {
            public const string AdminPath = "EPiServer/AldaLio.Connector/Pages/Admin.aspx";

            public Site() : base(Key)
            {
            }

            // Settings.asmx SaveSettings with the key, the mapping lists given and no exclusions.
            public void SaveSettings(string mappings)
            {
                // The service takes the whole settings as a JSON string in a request field, so
                // this string is serialized again inside {"request": ...} below.
                var request = "{'GeneralSettings':{'Key':'" + Key + "'}," + mappings + ",'TranslationSettings':{'ExcludedPageTypePropertyIds':[],'ExcludedBlockTypeIds':[]}}";
                Call("admin", HttpMethod.Post, "EPiServer/AldaLio.Connector/Services/Settings.asmx/SaveSettings", JsonConvert.SerializeObject(new { request }));
            }

            // Settings.asmx GetAllSettings (its first JSON value).
            public JToken Settings()
                => JToken.ReadFrom(new JsonTextReader(new StringReader(Call("admin", HttpMethod.Post, "EPiServer/AldaLio.Connector/Services/Settings.asmx/GetAllSettings", "{}"))));

            // Requests Admin.aspx; with a page, posts its form as a browser would, with the fields changed by name/value
            // pairs (value null: not posted, as an unticked box).
            public string Admin(string user, string page = null, params string[] fields)
            {
                // Without a page there is no form to post, so only a GET is made.
                if (page == null) return Call(user, HttpMethod.Get, AdminPath);
                var form = new Dictionary<string, string>();
                // Hidden and text inputs are always posted, other inputs only when marked checked,
                // as a browser does; a ticked checkbox is posted as "on" whatever its value
                // attribute says.
                foreach (Match input in Regex.Matches(page, "<input [^>]*>"))
                {
                    // Values are HTML-decoded; a missing attribute yields an empty string, because
                    // a failed match's group value is empty.
                    string Attribute(string name) => WebUtility.HtmlDecode(Regex.Match(input.Value, $" {name}=\"([^\"]*)\"").Groups[1].Value);
                    if (Attribute("type") == "hidden" || Attribute("type") == "text" || Attribute("checked") == "checked")
                        form[Attribute("name")] = Attribute("type") == "checkbox" ? "on" : Attribute("value");
                }
                // Singleline lets the pattern span the line breaks between a select's options; the
                // value found here can still be overridden by fields.
                foreach (Match select in Regex.Matches(page, "<select name=\"([^\"]+)\"[^>]*>(.*?)</select>", RegexOptions.Singleline))
                    form[select.Groups[1].Value] = Regex.Match(select.Groups[2].Value, "(?:<option selected=\"selected\"|^\\s*<option) value=\"([^\"]*)\"").Groups[1].Value;
                // fields is read as name/value pairs; an unpaired last name is ignored, and a null
                // value removes the field.
                for (int i = 0; i + 1 < fields.Length; i += 2)
                    if (fields[i + 1] == null) form.Remove(fields[i]);
                    else form[fields[i]] = fields[i + 1];
                // FormUrlEncodedContent gives the same encoding as a browser's default form post.
                return Call(user, HttpMethod.Post, AdminPath, new FormUrlEncodedContent(form));
            }
        }
    }
}
