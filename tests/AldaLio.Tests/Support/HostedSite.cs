/*
 * Starts the site for one test and sends it HTTP requests. The constructor starts a fresh platform
 * replacement, runs the assemble script into a unique temp folder and starts the host on a free
 * port. The host's first stdout line must begin with "listening". Send and Call share one
 * HttpClient based on the host's address, and Dispose stops the host and the platform and deletes
 * the folder.
 */
using System;
using System.Diagnostics;
using System.IO;
using System.Net;
using System.Net.Http;
using System.Net.Http.Headers;
using System.Text;
using Xunit;

namespace AldaLio.Tests.Support
{
    // The site as `bash start.sh` runs it: assembled by stubs/Site/assemble.sh, served by the web host (stubs/Host) and
    // talking to the translation platform replacement, both child processes on 127.0.0.1; calls go over HTTP.
    public class HostedSite : IDisposable
    {
        /// <summary>
        /// A new GUID per instance keeps sites started by different tests in separate folders.
        /// </summary>
        private readonly string folder = Path.Combine(Path.GetTempPath(), "aldalio-site-" + Guid.NewGuid().ToString("N"));
        private readonly Process host;
        private readonly HttpClient client;

        public PlatformProcess Platform { get; }

        public HostedSite(string key)
        {
            Platform = new PlatformProcess(key, 0);
            var bin = new DirectoryInfo(Path.GetDirectoryName(typeof(HostedSite).Assembly.Location));
            // The script gets the site folder, the platform's port and the name of the folder
            // above the tests' output folder, the same name PlatformProcess uses to find the
            // platform build.
            var assemble = Process.Start("bash", $"\"{PlatformProcess.RepositoryRoot(bin.FullName)}/stubs/Site/assemble.sh\" \"{folder}\" {Platform.Uri.Port} {bin.Parent.Name}");
            // The host runs from the assembled folder, so it starts only after the script has
            // exited.
            assemble.WaitForExit();
            int port = PlatformProcess.FreePort();
            host = Process.Start(new ProcessStartInfo("mono", $"\"{folder}/bin/AldaLio.Host.exe\" --site \"{folder}\" --port {port}") { UseShellExecute = false, RedirectStandardOutput = true });
            // This blocks until the host writes its first line, or returns null if stdout closes
            // first.
            string line = host.StandardOutput.ReadLine();
            // The rest of the host's output is read in the background, so a full stdout pipe
            // cannot stall the host.
            host.StandardOutput.ReadToEndAsync();
            // The script's exit code is checked only after the host has been started, so a failed
            // assembly is reported with the host's first line.
            if (assemble.ExitCode != 0 || line == null || !line.StartsWith("listening"))
            {
                // The caller never receives this object, so the platform process and the folder
                // are released here before the throw.
                Dispose();
                throw new InvalidOperationException("The site did not start: " + line);
            }
            // The long timeout allows slow first requests while the site warms up.
            client = new HttpClient { BaseAddress = new Uri($"http://127.0.0.1:{port}/"), Timeout = TimeSpan.FromMinutes(5) };
        }

        // Sends a request signed in as user (its password is its name; null: anonymous); a string body goes as JSON.
        public HttpResponseMessage Send(string user, HttpMethod method, string path, object content = null)
        {
            var request = new HttpRequestMessage(method, path);
            // Basic credentials are "user:user" in UTF-8 and Base64, for example "editor:editor".
            if (user != null) request.Headers.Authorization = new AuthenticationHeaderValue("Basic", Convert.ToBase64String(Encoding.UTF8.GetBytes(user + ":" + user)));
            if (content is string json) request.Content = new StringContent(json, Encoding.UTF8, "application/json");
            // Any other content type, and null, sends the request without a body.
            if (content is HttpContent form) request.Content = form;
            // This blocks on the result; tests here are synchronous.
            return client.SendAsync(request).Result;
        }

        // Send, which must answer 200; returns the body.
        public string Call(string user, HttpMethod method, string path, object content = null)
        {
            var response = Send(user, method, path, content);
            var body = response.Content.ReadAsStringAsync().Result;
            Assert.True(response.StatusCode == HttpStatusCode.OK, body);
            return body;
        }

        public void Dispose()
        {
            // The host is killed only if it is still running; WaitForExit then waits for it in
            // either case.
            if (host != null && !host.HasExited) host.Kill();
            host?.WaitForExit();
            Platform.Dispose();
            Directory.Delete(folder, true);
        }
    }
}
