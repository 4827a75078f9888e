/*
 * Lists the products the translation agency supports. The list is fetched from the "products"
 * endpoint and held in an AsyncExpirableLazy for the response's Cache-Control max-age, or for
 * Settings.DefaultPollingDelay. Each JSON product contract is turned into a Product with an id and
 * a name. Default and Unknown are fixed instances that are not part of the fetched list.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net.Http;
using System.Threading.Tasks;

namespace AldaLio.Translation.Client {
    using Contracts;

    /// <summary>
    /// Represents a product available in the translation agency.
    /// </summary>
    public class Product {
        private readonly int id;
        private readonly string name;

        private Product (int id, string name) {
            this.id = id;
            this.name = name;
        }

        #region Queries

        /// <summary>
        /// Gets the list of products supported in the service/language agency.
        /// </summary>
        public static Lazy<Task<IReadOnlyList<Product>>> SupportedProducts {
            // Returns the lazy task for the current cached list, so callers can await
            // SupportedProducts directly through LazyExtensions.GetAwaiter.
            get { return ExpirableSupportedProducts.Value; }
        }

        #endregion
        #region Public members

        /// <summary>
        /// The default product.
        /// </summary>
        public static readonly Product Default = new Product (-1, "Default");
        /// <summary>
        /// Gets the identifier of the product.
        /// </summary>
        public int Id {
            get { return id; }
        }
        /// <summary>
        /// Gets the name of the product.
        /// </summary>
        public string Name {
            get { return name; }
        }

        #endregion

        #region Static members

        /// <summary>
        /// Shares id -1 with Default, so the two are told apart by instance or name rather than by
        /// Id; Product does not override equality here.
        /// </summary>
        internal static readonly Product Unknown = new Product (-1, "Unknown");

        private static readonly AsyncExpirableLazy<IReadOnlyList<Product>> ExpirableSupportedProducts =
            new AsyncExpirableLazy<IReadOnlyList<Product>> (GetSupportedProductsAsync);

        private static async Task<LimitedValidity<IReadOnlyList<Product>>> GetSupportedProductsAsync () {
            try {
                HttpResponseMessage response = await Infrastructure.HttpClient.GetAsync ("products").ConfigureAwait (false);
                // A non-success status throws here, so the body is only read from a successful
                // response.
                ExceptionHelpers.HandleCommonErrors (response);

                // The fully qualified name selects this class rather than Contracts.Product, which
                // the using directive also brings into scope.
                var products = (await response.Content.ReadAsAsync<Contracts.Product[]> ().ConfigureAwait (false)).Select (p => new AldaLio.Translation.Client.Product (p.Id, p.Name)).ToList ();
                return
                    new LimitedValidity<IReadOnlyList<Product>> (products, response.Headers.DetectValidityTime ());
            }
            catch (Exception exception) {
                // An HttpRequestException becomes ServiceNotAvailableException, and a timeout or
                // deserialization failure becomes TranslationException. Exceptions from
                // HandleCommonErrors, such as UnauthorizedAccessException or
                // TooManyRequestsException, pass through as they were thrown.
                throw ExceptionHelpers.MapHttpClientException (exception);
            }
        }
        #endregion
    }
}
