using System;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Threading;
using System.Threading.Tasks;
using AldaLio.Connectors.Core;
using AldaLio.Connectors.Core.Api;
using AldaLio.Connectors.Core.Basket;
using AldaLio.Connectors.Core.Commands;
using Xunit;

namespace AldaLio.Tests.Core
{
    public class CheckoutTests
    {
        [Fact]
        public async Task CheckoutIsSplitIntoNumberedProjectsByThePlatformsDocumentLimit()
        {
            var listener = new TcpListener(IPAddress.Loopback, 0);
            listener.Start();
            int port = ((IPEndPoint)listener.LocalEndpoint).Port;
            listener.Stop();
            var http = new HttpListener();
            http.Prefixes.Add("http://127.0.0.1:" + port + "/");
            http.Start();
            int limit = 2;
            var platform = Task.Run(() =>
            {
                while (http.IsListening)
                {
                    HttpListenerContext context;
                    try { context = http.GetContext(); } catch (HttpListenerException) { return; }
                    byte[] answer = Encoding.UTF8.GetBytes(context.Request.Url.AbsolutePath.EndsWith("/limits") ? "{\"maxDocumentsPerProject\":" + Volatile.Read(ref limit) + "}" : "{}");
                    context.Response.StatusCode = context.Request.Url.AbsolutePath.EndsWith("/limits") ? 200 : 404;
                    context.Response.ContentType = "application/json";
                    context.Response.Headers["Cache-Control"] = "max-age=0";
                    context.Response.OutputStream.Write(answer, 0, answer.Length);
                    context.Response.Close();
                }
            });
            try
            {
                var cms = new FakeCms { Endpoint = new Uri("http://127.0.0.1:" + port + "/") };
                cms.Settings = new TestSettings(new[] { FakeCms.English }, null, null, cms);
                var apiManager = new ApiManager(TranslationClientLibraryFactory.Create(cms, cms));
                var items = Enumerable.Range(1, 5).Select(i => (IBasketItem)FakeCms.ValidItem(i.ToString(), i * 10))
                    .Concat(new[] { new NonUploadedBasketItem(FakeCms.NewItem("6"), CmsValidationErrorCode.NoError, true) }).ToList();
                var basket = new Basket(cms.Editor, items, cms);
                var metadata = new CheckoutMetadata(cms.Editor) { Title = "Spring" };

                var projects = await new TemporaryProjectFactory().CreateTemporaryProject(basket, metadata, apiManager, false);

                Assert.Equal(new[] { "Spring 01", "Spring 02", "Spring 03" }, projects.Select(p => p.Metadata.Title));
                Assert.Equal(new[] { 2, 2, 1 }, projects.Select(p => p.Items.Count));
                Assert.Equal(150, projects.Sum(p => p.WordsNumber));
                Assert.Equal("Spring", metadata.Title);

                Volatile.Write(ref limit, 10);
                var single = Assert.Single(await new TemporaryProjectFactory().CreateTemporaryProject(basket, metadata, apiManager, false));
                Assert.Equal("Spring", single.Metadata.Title);
                Assert.Equal(5, single.Items.Count);
            }
            finally
            {
                http.Stop();
                await platform;
            }
        }
    }
}
