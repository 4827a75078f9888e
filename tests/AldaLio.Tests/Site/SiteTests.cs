/*
 * Starts a complete hosted site over HTTP and checks who may reach the connector's ASMX services
 * and its configuration page: a signed-in editor, an anonymous caller and the administrator.
 */
using System.Linq;
using System.Net;
using System.Net.Http;
using AldaLio.Tests.Support;
using Xunit;

namespace AldaLio.Tests.Site
{
    public class SiteTests
    {
        private const string Services = "EPiServer/AldaLio.Connector/Services/";

        [Fact]
        public void ServicesAnswerTheSignedInEditorAndTheAdminPageOnlyTheAdministrator()
        {
            // Each test starts its own site and platform process; disposing stops both and deletes
            // the site folder.
            using (var site = new HostedSite("site-test-key"))
            {
                // A signed-in editor gets the CMS languages with "en" first, followed by "de".
                Assert.Contains("\"cmsLanguages\":[{\"language\":\"en\",\"displayName\":\"English\"},{\"language\":\"de\"",
                    site.Call("editor", HttpMethod.Post, Services + "Languages.asmx/GetLanguages", "{}"));

                // Anonymous: the add-on's SecureWebService refuses to make the service; the ASP.NET AJAX script
                // handler answers an exception of a service as a JSON error.
                var anonymous = site.Send(null, HttpMethod.Post, Services + "Languages.asmx/GetLanguages", "{}");
                Assert.Equal("true", anonymous.Headers.GetValues("jsonerror").Single());
                Assert.Contains("\"Message\":\"Unauthorized\"", anonymous.Content.ReadAsStringAsync().Result);

                // Call asserts a 200, so the administrator can open the configuration page.
                site.Call("admin", HttpMethod.Get, "EPiServer/AldaLio.Connector/Pages/Configuration.aspx");
                // The same page refuses an editor with 401.
                Assert.Equal(HttpStatusCode.Unauthorized, site.Send("editor", HttpMethod.Get, "EPiServer/AldaLio.Connector/Pages/Configuration.aspx").StatusCode);
            }
        }
    }
}
