/*
 * Tests the SDK's document upload. Arguments the platform would not take fail with
 * ArgumentException before any request is sent. A valid upload is captured by a local
 * HttpListener, which checks the JSON body and the X-Language header the SDK sends. The SDK's
 * Settings are process-wide, and tests in this assembly run one at a time.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Net;
using System.Text;
using System.Threading.Tasks;
using AldaLio.Tests.Support;
using AldaLio.Translation.Client;
using Newtonsoft.Json.Linq;
using Xunit;

namespace AldaLio.Tests.Sdk
{
    public class DocumentUploadTests
    {
        /// <summary>
        /// A single frame of text, so each refusal depends only on the other argument under test.
        /// </summary>
        private static readonly Frame[] Frames = { new Frame("Hello") };
        private static readonly KeyValuePair<string, string>[] NoMetadata = new KeyValuePair<string, string>[0];

        [Fact]
        public async Task UploadRefusesWhatThePlatformWouldNotTakeBeforeSending()
        {
            // The upload refuses the culture kl-GL.
            await Assert.ThrowsAsync<ArgumentException>(() => Document.UploadAsync(Frames, new CultureInfo("kl-GL")));
            // A name one character over Document.MaxNameLength.
            await Assert.ThrowsAsync<ArgumentException>(() => Document.UploadAsync(new string('n', Document.MaxNameLength + 1), Frames, NoMetadata, "", new CultureInfo("en-US")));
            await Assert.ThrowsAsync<ArgumentException>(() => Document.UploadAsync("bad\tname", Frames, NoMetadata, "", new CultureInfo("en-US")));
            // The 19-character prefix plus MaxPreviewUrlLength characters makes the URL longer
            // than the limit.
            var longPreview = new Uri("http://example.com/" + new string('p', Document.MaxPreviewUrlLength));
            await Assert.ThrowsAsync<ArgumentException>(() => Document.UploadAsync("name", Frames, NoMetadata, "", new CultureInfo("en-US"), longPreview));
        }

        [Fact]
        public async Task UploadWritesEachFramesTextCommentAndMetadata()
        {
            // A free local port for the listener that plays the platform.
            int port = PlatformProcess.FreePort();
            var http = new HttpListener();
            http.Prefixes.Add("http://127.0.0.1:" + port + "/");
            http.Start();
            try
            {
                // Points the SDK at the listener for this upload.
                Settings.ServicesUrl = new Uri("http://127.0.0.1:" + port + "/");
                Settings.PrivateKey = "capture";
                // Serves exactly one request in the background. It keeps the request's body and
                // X-Language header and answers {"id":7}, which becomes the document's Id.
                var received = Task.Run(() =>
                {
                    HttpListenerContext context = http.GetContext();
                    string body = new StreamReader(context.Request.InputStream, Encoding.UTF8).ReadToEnd();
                    string language = context.Request.Headers["X-Language"];
                    context.Response.ContentType = "application/json";
                    byte[] answer = Encoding.UTF8.GetBytes("{\"id\":7}");
                    context.Response.OutputStream.Write(answer, 0, answer.Length);
                    context.Response.Close();
                    return Tuple.Create(body, language);
                });
                var frames = new[]
                {
                    new Frame("Hello", new Dictionary<string, string> { { "FrameId", "a" } }),
                    new Frame("World", new Dictionary<string, string>(), "a comment")
                };

                // The first frame has metadata but no comment, and the second has an empty
                // metadata dictionary and a comment. The document itself has no metadata but does
                // have a comment.
                Document document = await Document.UploadAsync("item", frames, NoMetadata, "the item", new CultureInfo("en-US"));

                var request = await received;
                Assert.Equal(7, document.Id);
                JObject json = JObject.Parse(request.Item1);
                Assert.Equal("en-US", request.Item2);
                Assert.Equal("the item", (string)json["comment"]);
                // Empty metadata, whether the document's or a frame's, is sent as null, as is a
                // frame's missing comment.
                Assert.Equal(JTokenType.Null, json["metadata"].Type);
                Assert.Equal("Hello", (string)json["frames"][0]["text"]);
                Assert.Equal("a", (string)json["frames"][0]["metadata"]["FrameId"]);
                Assert.Equal(JTokenType.Null, json["frames"][0]["comment"].Type);
                Assert.Equal("World", (string)json["frames"][1]["text"]);
                Assert.Equal(JTokenType.Null, json["frames"][1]["metadata"].Type);
                Assert.Equal("a comment", (string)json["frames"][1]["comment"]);
            }
            finally
            {
                // Stopping in finally frees the listener's prefix and port even if an assertion
                // failed.
                http.Stop();
            }
        }
    }
}
