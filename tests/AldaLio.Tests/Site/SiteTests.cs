using System;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Http;
using System.Net.Http.Headers;
using System.Net.Sockets;
using System.Text;
using AldaLio.Tests.Support;
using Xunit;

namespace AldaLio.Tests.Site
{
    // The site as `bash start.sh` runs it: assembled by stubs/Site/assemble.sh, served by the web host (stubs/Host) and
    // talking to the translation platform replacement, both child processes on 127.0.0.1; calls go over HTTP.
    public class SiteTests
    {
        private const string Services = "EPiServer/AldaLio.Connector/Services/";

        [Fact]
        public void ServicesAnswerTheSignedInEditorAndTheAdminPageOnlyTheAdministrator()
        {
            var bin = new DirectoryInfo(Path.GetDirectoryName(typeof(SiteTests).Assembly.Location));
            var root = bin;
            while (!File.Exists(Path.Combine(root.FullName, "AldaLio.sln"))) root = root.Parent;
            var site = Path.Combine(Path.GetTempPath(), "aldalio-site-" + Guid.NewGuid().ToString("N"));
            using (var platform = new PlatformProcess("site-test-key", 0))
            {
                var assemble = Run("bash", $"\"{Path.Combine(root.FullName, "stubs", "Site", "assemble.sh")}\" \"{site}\" {platform.Uri.Port} {bin.Parent.Name}");
                assemble.WaitForExit();
                Assert.Equal(0, assemble.ExitCode);
                var listener = new TcpListener(IPAddress.Loopback, 0);
                listener.Start();
                int port = ((IPEndPoint)listener.LocalEndpoint).Port;
                listener.Stop();
                var host = Run("mono", $"\"{Path.Combine(site, "bin", "AldaLio.Host.exe")}\" --site \"{site}\" --port {port}");
                try
                {
                    Assert.StartsWith("listening", host.StandardOutput.ReadLine());
                    host.StandardOutput.ReadToEndAsync();
                    using (var client = new HttpClient { BaseAddress = new Uri($"http://127.0.0.1:{port}/"), Timeout = TimeSpan.FromMinutes(3) })
                    {
                        var languages = Call(client, "editor:editor", HttpMethod.Post, Services + "Languages.asmx/GetLanguages");
                        Assert.Equal(HttpStatusCode.OK, languages.StatusCode);
                        Assert.Contains("\"cmsLanguages\":[{\"language\":\"en\",\"displayName\":\"English\"},{\"language\":\"de\"", Body(languages));

                        // Anonymous: the add-on's SecureWebService refuses to make the service; the ASP.NET AJAX script
                        // handler answers an exception of a service as a JSON error.
                        var anonymous = Call(client, null, HttpMethod.Post, Services + "Languages.asmx/GetLanguages");
                        Assert.Equal("true", anonymous.Headers.GetValues("jsonerror").Single());
                        Assert.Contains("\"Message\":\"Unauthorized\"", Body(anonymous));
                        Assert.Contains("\"ExceptionType\":\"System.Web.HttpException\"", Body(anonymous));

                        Assert.Equal(HttpStatusCode.OK, Call(client, "admin:admin", HttpMethod.Get, "EPiServer/AldaLio.Connector/Pages/Configuration.aspx").StatusCode);
                        Assert.Equal(HttpStatusCode.Unauthorized, Call(client, "editor:editor", HttpMethod.Get, "EPiServer/AldaLio.Connector/Pages/Configuration.aspx").StatusCode);
                    }
                }
                finally
                {
                    host.Kill();
                    host.WaitForExit();
                    Directory.Delete(site, true);
                }
            }
        }

        private static Process Run(string file, string arguments)
            => Process.Start(new ProcessStartInfo(file, arguments) { UseShellExecute = false, RedirectStandardOutput = true });

        private static HttpResponseMessage Call(HttpClient client, string user, HttpMethod method, string path)
        {
            var request = new HttpRequestMessage(method, path);
            if (user != null) request.Headers.Authorization = new AuthenticationHeaderValue("Basic", Convert.ToBase64String(Encoding.UTF8.GetBytes(user)));
            if (method == HttpMethod.Post) request.Content = new StringContent("{}", Encoding.UTF8, "application/json");
            return client.SendAsync(request).Result;
        }

        private static string Body(HttpResponseMessage response) => response.Content.ReadAsStringAsync().Result;
    }
}
