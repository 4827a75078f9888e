// The host's part (stands in for IIS): listens on 127.0.0.1, checks HTTP Basic sign-in against the users in the
// site's Web.config (appSettings "Host.Users" = "name:password:Role1,Role2;name2:..."), and hands each request to
// the site's AppDomain (SiteHost), then writes back what ASP.NET answered.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Text;
using System.Threading;
using System.Web.Hosting;
using System.Xml.Linq;

namespace AldaLio.Host
{
    public static class Program
    {
        static string site;
        static int port;
        static SiteHost host;
        static Dictionary<string, string[]> users = new Dictionary<string, string[]>();

        public static int Main(string[] args)
        {
            for (int i = 0; i + 1 < args.Length; i += 2)
                if (args[i] == "--site") site = Path.GetFullPath(args[i + 1]);
                else if (args[i] == "--port") port = int.Parse(args[i + 1]);
            if (site == null || port == 0) { Console.Error.WriteLine("usage: mono AldaLio.Host.exe --site <folder> --port N"); return 2; }

            // ApplicationHost loads the host type in the site's AppDomain, which looks only in <site>/bin.
            string own = typeof(Program).Assembly.Location, copy = Path.Combine(site, "bin", Path.GetFileName(own));
            Directory.CreateDirectory(Path.GetDirectoryName(copy));
            if (!File.Exists(copy) || File.GetLastWriteTimeUtc(copy) < File.GetLastWriteTimeUtc(own)) File.Copy(own, copy, true);

            var config = XDocument.Load(Path.Combine(site, "Web.config"));
            var list = config.Descendants("appSettings").Elements("add").FirstOrDefault(e => (string)e.Attribute("key") == "Host.Users");
            foreach (var entry in ((string)list?.Attribute("value") ?? "").Split(new[] { ';' }, StringSplitOptions.RemoveEmptyEntries))
            {
                var parts = entry.Split(':');
                users[parts[0].Trim()] = new[] { parts[1], parts.Length > 2 ? parts[2] : "" };
            }

            // As IIS's .NET reads them, "/path" URIs are relative in the site (Mono's own reading makes them file paths).
            Environment.SetEnvironmentVariable("MONO_URI_DOTNETRELATIVEORABSOLUTE", "true");
            host = (SiteHost)ApplicationHost.CreateApplicationHost(typeof(SiteHost), "/", site);
            var listener = new HttpListener();
            listener.Prefixes.Add("http://127.0.0.1:" + port + "/");
            listener.Start();
            Console.WriteLine("listening on http://127.0.0.1:" + port + "/");
            while (true)
            {
                var context = listener.GetContext();
                ThreadPool.QueueUserWorkItem(_ => Serve(context));
            }
        }

        static void Serve(HttpListenerContext context)
        {
            var request = context.Request;
            var response = context.Response;
            try
            {
                string user = null;
                string[] roles = new string[0];
                var auth = request.Headers["Authorization"];
                if (auth != null && auth.StartsWith("Basic ", StringComparison.OrdinalIgnoreCase))
                {
                    var pair = Encoding.UTF8.GetString(Convert.FromBase64String(auth.Substring(6).Trim()));
                    int colon = pair.IndexOf(':');
                    string[] known;
                    if (colon < 0 || !users.TryGetValue(pair.Substring(0, colon), out known) || known[0] != pair.Substring(colon + 1))
                    {
                        response.StatusCode = 401;
                        response.AddHeader("WWW-Authenticate", "Basic realm=\"AldaLio\"");
                        response.Close();
                        return;
                    }
                    user = pair.Substring(0, colon);
                    roles = known[1].Split(new[] { ',' }, StringSplitOptions.RemoveEmptyEntries);
                }

                var headers = new List<string>();
                foreach (string name in request.Headers)
                {
                    headers.Add(name);
                    headers.Add(request.Headers[name]);
                }
                var body = new MemoryStream();
                request.InputStream.CopyTo(body);

                // Unlike IIS, nothing streams to the client: the whole reply is collected in the
                // site's AppDomain before any of it is written here, and the framing headers
                // ASP.NET sent are dropped in favour of the listener's own.
                var reply = host.Process(request.HttpMethod, request.RawUrl, headers.ToArray(), body.ToArray(), user, roles, request.RemoteEndPoint.Address.ToString(), port);
                response.StatusCode = reply.Status;
                if (!string.IsNullOrEmpty(reply.Reason)) response.StatusDescription = reply.Reason;
                for (int i = 0; i < reply.Headers.Length; i += 2)
                {
                    var name = reply.Headers[i];
                    if (name.Equals("Content-Length", StringComparison.OrdinalIgnoreCase) || name.Equals("Transfer-Encoding", StringComparison.OrdinalIgnoreCase)
                        || name.Equals("Connection", StringComparison.OrdinalIgnoreCase) || name.Equals("Keep-Alive", StringComparison.OrdinalIgnoreCase)) continue;
                    response.AppendHeader(name, reply.Headers[i + 1]);
                }
                response.ContentLength64 = reply.Body.Length;
                response.OutputStream.Write(reply.Body, 0, reply.Body.Length);
                response.Close();
            }
            catch (Exception e)
            {
                Console.Error.WriteLine(e);
                try { response.StatusCode = 500; response.Close(); } catch { }
            }
        }
    }
}
