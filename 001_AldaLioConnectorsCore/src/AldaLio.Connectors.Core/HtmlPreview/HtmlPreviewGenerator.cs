/*
 * Builds an offline HTML preview of an item and stores it as a zip archive.
 * GenerateHtmlPreviewForItem fetches the item's preview page with the caller's cookies. It then
 * hands the HTML to WebPageResourcesExtractor, which rewrites script, img and link references to
 * local file names. Every referenced resource is downloaded in parallel, and index.html plus the
 * resources are written into an archive saved through IFileStorage as "{itemId}.zip". One static
 * HttpClient is shared by all instances, and cookies are attached as a header on each request.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.IO.Compression;
using System.Linq;
using System.Net;
using System.Net.Http;
using System.Text;
using System.Threading.Tasks;
using AldaLio.Connectors.Core.Ids;

namespace AldaLio.Connectors.Core.HtmlPreview
{
    public class HtmlPreviewGenerator
    {
        private readonly IPreviewUrl previewUrl;
        private readonly IFileStorage fileStorage;
        /// <summary>
        /// Cookie handling is turned off, so the shared client keeps no cookie container between
        /// calls and sends only the cookie header built in MakeGetRequest.
        /// </summary>
        private static readonly HttpClient Client = new HttpClient(new HttpClientHandler {UseCookies = false});

        public HtmlPreviewGenerator(IPreviewUrl previewUrl, IFileStorage fileStorage)
        {
            this.previewUrl = previewUrl;
            this.fileStorage = fileStorage;
        }

        public async Task<bool> GenerateHtmlPreviewForItem(IItem item, IReadOnlyCollection<Cookie> cookies)
        {
            var itemUrl = previewUrl.GetForItem(item.Id, item.Language.CmsLanguage, item.Version);
            // A null URL means there is no preview for this item; false is returned and nothing is
            // fetched or saved.
            if (itemUrl == null)
            {
                return false;
            }
            var response = await MakeGetRequest(itemUrl, cookies).ConfigureAwait(false);
            var html = await response.Content.ReadAsStringAsync().ConfigureAwait(false);
            // For each node these extractors are tried in this order; each one matches one tag
            // name and reads the resource URL from the named attribute.
            var extractedResources = new WebPageResourcesExtractor(new IResourceExtractor[]
            {
                new ResourceExtractor("script", "src"),
                new ResourceExtractor("img", "src"),
                new ResourceExtractor("link", "href"),
            });
            var htmlPreview = extractedResources.ExtractPageWithResources(html, itemUrl);
            await DownloadAndSave(htmlPreview, item.Id, cookies);
            return true;
        }

        private async Task DownloadAndSave(DownloadableHtmlPreview htmlPreview, Id itemId, IReadOnlyCollection<Cookie> cookies)
        {
            var downloadedResources = await DownloadResources(htmlPreview, cookies)
                .ConfigureAwait(false);
            SaveAsZip(htmlPreview, itemId, downloadedResources);
        }

        private void SaveAsZip(DownloadableHtmlPreview htmlPreview, Id itemId, (string FileName, byte[] Content)[] downloadedResources)
        {
            using (var zipStream = new MemoryStream())
            {
                // leaveOpen is true so zipStream is still usable after the archive is disposed.
                // Disposing the archive writes the zip's closing directory, which is why ToArray
                // runs after the inner using block.
                using (var archive = new ZipArchive(zipStream, ZipArchiveMode.Create, true))
                {
                    CreateEntry(archive, "index.html", Encoding.UTF8.GetBytes(htmlPreview.HtmlContent));
                    foreach (var resource in downloadedResources)
                    {
                        CreateEntry(archive, resource.FileName, resource.Content);
                    }
                }

                // The archive is named after the item id, so a later preview for the same item
                // uses the same file name.
                fileStorage.Save($"{itemId}.zip", zipStream.ToArray());
            }
        }

        private async Task<(string FileName, byte[] Content)[]> DownloadResources(DownloadableHtmlPreview htmlPreview, IReadOnlyCollection<Cookie> cookies)
        {
            // All downloads run concurrently. A failing download is logged and yields an empty
            // byte array, so one broken resource does not abort the whole preview. Results come
            // back in the order of ResourceReferences.
            var downloadedResources = await Task.WhenAll(htmlPreview.ResourceReferences.Select(async reference =>
            {
                try
                {
                    return await DownloadResource(reference, cookies).ConfigureAwait(false);
                }
                catch (Exception e)
                {
                    ConnectorContext.Log.Error($"An error occured during downloading resource {reference.FileName}.", e);
                    return (reference.FileName, new byte[0]);
                }
            })).ConfigureAwait(false);
            return downloadedResources;
        }

        private async Task<(string FileName, byte[] Content)> DownloadResource(ResourceReference resource, IReadOnlyCollection<Cookie> cookies)
        {
            var response = await MakeGetRequest(resource.Url, cookies);
            var downloadedContent = await response.Content.ReadAsByteArrayAsync();
            return (resource.FileName, downloadedContent);
        }

        private static async Task<HttpResponseMessage> MakeGetRequest(Uri url, IReadOnlyCollection<Cookie> cookies)
        {
            var request = new HttpRequestMessage(HttpMethod.Get, url);
            // Cookies are joined as "name=value; name=value"; an empty collection gives an empty
            // header value.
            request.Headers.TryAddWithoutValidation("cookie",
                string.Join("; ", cookies.Select(c => $"{c.Name}={c.Value}")));
            return await Client.SendAsync(request).ConfigureAwait(false);
        }

        private static void CreateEntry(ZipArchive archive, string fileName, byte[] resourceContent)
        {
            // Empty content, which includes every failed download, creates no archive entry at
            // all.
            if (!resourceContent.Any())
            {
                return;
            }
            using (var stream = archive.CreateEntry(fileName).Open())
            {
                stream.Write(resourceContent, 0, resourceContent.Length);
            };
        }
    }
}
