/*
 * Serves the temporary basket. GetTemporaryBasketContent loads the basket, builds its tree with
 * the basket tree builder and returns the roots in an OkResponse. CommitTemporaryBasket first
 * generates HTML previews for every basket item, but only when a preview drop folder is
 * configured. It then passes the excluded ids to IAddToBasket. Preview requests reuse the current
 * HTTP request's cookies, copied as System.Net cookies scoped to the request host.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net;
using System.Threading.Tasks;
using System.Web;
using JetBrains.Annotations;
using AldaLio.Connectors.Core.Basket;
using AldaLio.Connectors.Core.Configuration;
using AldaLio.Connectors.Core.HtmlPreview;
using AldaLio.Connectors.Core.Services.Response;

namespace AldaLio.Connectors.Core.Services.Basket
{
    public class TemporaryBasketResponse
    {
        public ITreeItem[] Basket { get; }

        public TemporaryBasketResponse(ITreeItem[] basketTreeItems)
        {
            // A null tree becomes an empty array, so the client always receives a list.
            Basket = basketTreeItems ?? new ITreeItem[0];
        }
    }

    public class TemporaryBasketService
    {
        private readonly ITemporaryBasketRepository temporaryBasketRepository;
        private readonly IBasketTreeBuilder basketTreeBuilder;
        private readonly IAddToBasket addToBasket;
        private readonly IHtmlPreviewGeneratorFactory previewGeneratorFactory;
        private readonly IFeatureToggles featureToggles;

        [UsedImplicitly]
        public TemporaryBasketService(
            [NotNull] ITemporaryBasketRepository temporaryBasketRepository,
            [NotNull] IBasketTreeBuilder basketTreeBuilder, 
            [NotNull] IAddToBasket addToBasket, 
            [NotNull] IHtmlPreviewGeneratorFactory previewGeneratorFactory, IFeatureToggles featureToggles)
        {
            this.temporaryBasketRepository = temporaryBasketRepository;
            this.basketTreeBuilder = basketTreeBuilder;
            this.addToBasket = addToBasket;
            this.previewGeneratorFactory = previewGeneratorFactory;
            this.featureToggles = featureToggles;
        }

        public IResponse GetTemporaryBasketContent()
        {
            try
            {
                var temporaryBasket = temporaryBasketRepository.GetTemporaryBasket();
                // Only root nodes go into the response; descendants travel inside their Children.
                return new OkResponse(new TemporaryBasketResponse(basketTreeBuilder.BuildBasketTree(temporaryBasket.Items).ToArray()));
            }
            catch (Exception ex)
            {
                ConnectorContext.Log.Error("Error while getting temporary basket content.", ex);
                throw;
            }
        }

        public void CommitTemporaryBasket(CommitTemporaryBasketRequest commitTemporaryBasketRequest)
        {
            try
            {
                // A non-empty drop folder setting is what turns on the preview step.
                if (!string.IsNullOrEmpty(featureToggles.HtmlPreviewDropFolder))
                {
                    // Blocks until all previews finish, so the commit happens after preview
                    // generation. GenerateHtmlPreview reads HttpContext.Current before its first
                    // await, so that read still runs on the request thread.
                    GenerateHtmlPreview(temporaryBasketRepository.GetTemporaryBasket()).GetAwaiter().GetResult();
                }

                // ExcludedItemIds is passed through as received, including null when the client
                // sent none.
                addToBasket.CommitTemporaryBasket(commitTemporaryBasketRequest.ExcludedItemIds);
            }
            catch (Exception ex)
            {
                ConnectorContext.Log.Error("Error while commiting temporary basket content.", ex);
                throw;
            }
        }

        private async Task GenerateHtmlPreview(ITemporaryBasket basket)
        {
            HttpCookieCollection httpCookieCollection = HttpContext.Current.Request.Cookies;
            string domainName = HttpContext.Current.Request.Url.Host;

            var cookies = CopyCookies(httpCookieCollection, domainName);
            HtmlPreviewGenerator generator = previewGeneratorFactory.Create();

            // Previews for all items run concurrently; each failure is logged and swallowed, so
            // one bad item neither stops the others nor blocks the commit.
            await Task.WhenAll(basket.Items.Select(async item =>
            {
                try
                {
                    // ConfigureAwait(false) keeps continuations off the request's synchronization
                    // context, which is held by the blocking GetResult in CommitTemporaryBasket.
                    await generator.GenerateHtmlPreviewForItem(item, cookies).ConfigureAwait(false);
                }
                catch (Exception ex)
                {
                    ConnectorContext.Log.Error($"An error occurred while generating a preview for item \"{item.Name}\" ({item.Id}). No preview will be available for this item.", ex);
                }
            })).ConfigureAwait(false);
        }

        /// <summary>
        /// Copies name, value and path of each request cookie and sets the domain to the request
        /// host.
        /// </summary>
        private static IReadOnlyCollection<Cookie> CopyCookies(HttpCookieCollection httpCookieCollection, string domainName)
        {
            var cookies = httpCookieCollection.Keys.Cast<string>().Select(k =>
            {
                var httpCookie = httpCookieCollection[k];
                return new Cookie(httpCookie.Name, httpCookie.Value, httpCookie.Path, domainName);
            });
            return cookies.ToList();
        }
    }
}
