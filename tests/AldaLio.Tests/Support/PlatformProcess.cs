using System;
using System.Diagnostics;
using System.Globalization;
using System.IO;
using System.Net;
using System.Net.Http;
using System.Net.Sockets;
using System.Threading.Tasks;

namespace AldaLio.Tests.Support
{
    // The built translation platform replacement (stubs/TranslationPlatform, same configuration as the tests) run under
    // Mono on a free 127.0.0.1 port; derive a class fixture with a parameterless constructor from it.
    public class PlatformProcess : IDisposable
    {
        private readonly Process process;

        public Uri Uri { get; }
        public string Key { get; }

        // finishAfter: seconds until an assignment finishes by itself (0: only through the stand-in routes).
        public PlatformProcess(string key, double finishAfter, string dataFile = null)
        {
            // The port is picked here and handed to the child on its command line.
            int port = FreePort();
            var bin = new DirectoryInfo(Path.GetDirectoryName(typeof(PlatformProcess).Assembly.Location));
            // <repository>/stubs/TranslationPlatform/bin/<configuration>/net48, where the
            // configuration is the name of the folder above the tests' own.
            string exe = Path.Combine(RepositoryRoot(bin.FullName), "stubs", "TranslationPlatform", "bin", bin.Parent.Name, "net48", "AldaLio.TranslationPlatform.exe");
            // Invariant culture, so 0.5 goes as "0.5" and never "0,5" under a comma-decimal
            // culture.
            string arguments = $"\"{exe}\" --port {port} --key {key} --finish-after {finishAfter.ToString(CultureInfo.InvariantCulture)}"
                + (dataFile == null ? "" : $" --data \"{dataFile}\"");
            process = Process.Start(new ProcessStartInfo("mono", arguments) { UseShellExecute = false, RedirectStandardOutput = true });
            // Blocks until the child writes its first line. Null means it exited without one.
            string line = process.StandardOutput.ReadLine();
            if (line == null || !line.StartsWith("listening"))
                throw new InvalidOperationException("The translation platform replacement did not start: " + line);
            Uri = new Uri($"http://127.0.0.1:{port}/");
            Key = key;
        }

        // A port on 127.0.0.1 that nothing listens on.
        public static int FreePort()
        {
            // Port 0 lets the system choose. The listener stops at once so the child can bind the
            // port.
            var listener = new TcpListener(IPAddress.Loopback, 0);
            listener.Start();
            int port = ((IPEndPoint)listener.LocalEndpoint).Port;
            listener.Stop();
            return port;
        }

        // The repository's folder (the one holding AldaLio.sln) at or above the folder.
        public static string RepositoryRoot(string folder)
        {
            // Walks up one folder at a time, so the folder must lie at or below the one holding
            // AldaLio.sln.
            var root = new DirectoryInfo(folder);
            while (!File.Exists(Path.Combine(root.FullName, "AldaLio.sln"))) root = root.Parent;
            return root.FullName;
        }

        // Calls a route with the key, e.g. ("POST", "standin/assignments/7/finish"); returns the body.
        public async Task<string> CallAsync(string method, string path)
        {
            using (var client = new HttpClient())
            {
                var request = new HttpRequestMessage(new HttpMethod(method), new Uri(Uri, path));
                // The platform's routes take the key as "PrivateKey <key>" in Authorization.
                request.Headers.TryAddWithoutValidation("Authorization", "PrivateKey " + Key);
                var response = await client.SendAsync(request);
                // A non-success status throws instead of returning the error body.
                response.EnsureSuccessStatusCode();
                return await response.Content.ReadAsStringAsync();
            }
        }

        public void Dispose()
        {
            // The wait means the process has ended when Dispose returns.
            process.Kill();
            process.WaitForExit();
            process.Dispose();
        }
    }
}
