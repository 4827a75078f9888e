// Stands in for the AldaLio translation platform: start-up, the HttpListener on 127.0.0.1 and the routes of the HTTP
// API that 005_Common calls, plus two stand-in-only routes to finish or cancel an assignment now.
using System;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Net;
using System.Text;
using System.Threading;
using Newtonsoft.Json;

namespace AldaLio.TranslationPlatform
{
    internal static class Program
    {
        private static int Main(string[] args)
        {
            int port = 0;
            string key = null, dataFile = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "data.json");
            double finishAfter = 5;
            for (int i = 0; i + 1 < args.Length; i += 2)
            {
                if (args[i] == "--port") port = int.Parse(args[i + 1]);
                else if (args[i] == "--key") key = args[i + 1];
                else if (args[i] == "--finish-after") finishAfter = double.Parse(args[i + 1], CultureInfo.InvariantCulture);
                else if (args[i] == "--data") dataFile = args[i + 1];
            }
            if (port == 0 || string.IsNullOrEmpty(key))
            {
                Console.Error.WriteLine("usage: AldaLio.TranslationPlatform.exe --port N --key K [--finish-after SECONDS (0: only on request)] [--data FILE]");
                return 2;
            }

            var prefix = "http://127.0.0.1:" + port + "/";
            var platform = new Platform(JsonConvert.DeserializeObject<Data>(File.ReadAllText(dataFile)), prefix, TimeSpan.FromSeconds(finishAfter));
            var listener = new HttpListener();
            listener.Prefixes.Add(prefix);
            listener.Start();
            new Thread(() =>
            {
                while (true)
                {
                    Thread.Sleep(200);
                    lock (platform) platform.Tick();
                }
            }) { IsBackground = true }.Start();
            Console.WriteLine("listening on " + prefix);
            while (true)
            {
                var context = listener.GetContext();
                ThreadPool.QueueUserWorkItem(_ => Serve(platform, "PrivateKey " + key, context));
            }
        }

        private static void Serve(Platform platform, string authorization, HttpListenerContext context)
        {
            var request = context.Request;
            var response = context.Response;
            try
            {
                var body = new MemoryStream();
                request.InputStream.CopyTo(body);
                Reply reply;
                byte[] bytes;
                lock (platform)
                {
                    try
                    {
                        reply = request.Headers["Authorization"] == authorization ? Route(platform, request, body.ToArray()) : new Reply(401);
                    }
                    catch (JsonException)
                    {
                        reply = new Reply(400);
                    }
                    catch (Exception e)
                    {
                        Console.Error.WriteLine(e);
                        reply = new Reply(500);
                    }
                    bytes = reply.Json != null ? Encoding.UTF8.GetBytes(JsonConvert.SerializeObject(reply.Json, Wire.Settings)) : reply.Body;
                }
                response.StatusCode = reply.Status;
                response.AddHeader("Cache-Control", "max-age=1");
                if (reply.Language != null)
                {
                    response.AddHeader("X-Name", reply.Name);
                    response.AddHeader("X-Language", reply.Language);
                }
                if (bytes != null)
                {
                    response.ContentType = reply.Json != null ? "application/json" : reply.ContentType;
                    response.ContentLength64 = bytes.Length;
                    response.OutputStream.Write(bytes, 0, bytes.Length);
                }
                response.Close();
            }
            catch (Exception e)
            {
                // The client went away, or the listener answered by itself (e.g. 411 for a body without a length).
                Console.Error.WriteLine(e.Message);
            }
        }

        private static Reply Route(Platform platform, HttpListenerRequest request, byte[] body)
        {
            var parts = request.Url.AbsolutePath.Trim('/').Split('/').Select(Uri.UnescapeDataString).ToArray();
            Func<string, bool> number = p => p.Length > 0 && p.Length < 10 && p.All(char.IsDigit);
            var id = parts.Where(number).Select(int.Parse).FirstOrDefault();
            var json = Encoding.UTF8.GetString(body);
            if (request.HttpMethod == "GET" && parts.Length == 2 && parts[0] == "projects" && parts[1] != "pending")
                return platform.GetProject(parts[1]);
            switch (request.HttpMethod + " " + string.Join("/", parts.Select(p => number(p) ? "#" : p)))
            {
                case "GET limits": return platform.Limits();
                case "GET invoices/accounts": return platform.Accounts();
                case "GET products": return platform.Products();
                case "GET workareas": return platform.WorkAreas();
                case "GET terminologies": return platform.Terminologies();
                case "PUT statistics": return platform.ReportStatistics(JsonConvert.DeserializeObject<Statistics>(json, Wire.Settings));
                case "POST documents": return platform.Upload(request.Headers["X-Name"], request.Headers["X-Language"], request.ContentType, body);
                case "HEAD documents/#": return platform.Find(id);
                case "GET documents/#": return platform.Content(id);
                case "POST documents/#/validation": return platform.StartValidation(id);
                case "GET documents/#/validation": return platform.ValidationResult(id);
                case "DELETE documents/#/validation": return platform.CancelValidation(id);
                case "GET documents/validation/pending": return platform.PendingValidations();
                case "POST projects": return platform.CreateProject(JsonConvert.DeserializeObject<CreatingProject>(json, Wire.Settings));
                case "GET projects/pending": return platform.PendingProjects();
                case "POST standin/assignments/#/finish": return platform.EndAssignment(id, true);
                case "POST standin/assignments/#/cancel": return platform.EndAssignment(id, false);
                case "GET standin/statistics": return platform.LastStatistics();
                default: return new Reply(404);
            }
        }
    }
}
