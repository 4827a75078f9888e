/*
 * Holds the single HttpClient shared by all requests to the translation agency. It is built lazily
 * from Settings on first access. Access is refused while the private key is empty. The client can
 * be rebuilt through ResetHttpClient, or replaced with one that refuses every request through
 * UnauthorizeHttpRequests. All swaps and reads of the lazy field happen under one lock.
 */
using System;
using System.Net.Http;
using System.Net.Http.Headers;
using System.Reflection;

namespace AldaLio.Translation.Client {
    internal static class Infrastructure {
        private static readonly object LazyHttpClientLock;

        private static Lazy<HttpClient> lazyHttpClient;

        static Infrastructure () {
            LazyHttpClientLock = new object ();
            ResetHttpClient ();
        }

        public static HttpClient HttpClient {
            get {
                // This check runs before the lazy is touched, so an empty key never builds a
                // client.
                if (Settings.PrivateKey == string.Empty) {
                    throw new UnauthorizedAccessException ("The private key was not set.");
                }

                lock (LazyHttpClientLock) {
                    return lazyHttpClient.Value;
                }
            }
        }

        public static bool ValidateProductToken (string token) {
            if (token == string.Empty) {
                return true;
            }

            try {
                // Construction throws FormatException for a string that is not a valid HTTP token,
                // for example one containing a space. An empty token is accepted above without
                // this check.
                new ProductInfoHeaderValue (token, string.Empty);
                return true;
            }
            catch (FormatException) {
                return false;
            }
        }

        public static void ResetHttpClient () {
            lock (LazyHttpClientLock) {
                // The next access builds a new client from whatever Settings hold at that time.
                lazyHttpClient = new Lazy<HttpClient> (InitializeHttpClient);
            }
        }

        public static void UnauthorizeHttpRequests () {
            lock (LazyHttpClientLock) {
                // Lazy caches the exception thrown by its factory, so every later access to
                // HttpClient throws until ResetHttpClient replaces this lazy.
                lazyHttpClient = new Lazy<HttpClient> (() => { throw new UnauthorizedAccessException ("The private key was rejected by the translation agency."); });
            }
        }

        private static HttpClient InitializeHttpClient () {
            var httpClient = new HttpClient {
                BaseAddress = Settings.ServicesUrl.EnsureSlashed ()
            };

            // Every request carries the private key in the Authorization header with the
            // "PrivateKey" scheme.
            httpClient.DefaultRequestHeaders.Authorization = new AuthenticationHeaderValue ("PrivateKey", Settings.PrivateKey);

            if (!string.IsNullOrWhiteSpace (Settings.VendorApplicationName)) {
                var appInfo = new ProductInfoHeaderValue (Settings.VendorApplicationName, Settings.VendorApplicationVersion);
                httpClient.DefaultRequestHeaders.UserAgent.Add (appInfo);
            }

            if (!string.IsNullOrWhiteSpace (Settings.VendorHostName)) {
                var hostInfo = new ProductInfoHeaderValue (Settings.VendorHostName, Settings.VendorHostVersion);
                httpClient.DefaultRequestHeaders.UserAgent.Add (hostInfo);
            }

            // The library's own product token always comes last in the User-Agent, after the
            // optional vendor application and host tokens, and carries this assembly's version.
            var versionInfo = new ProductInfoHeaderValue ("AldaLio-DotNetLibrary", GetApplicationVersion ());
            httpClient.DefaultRequestHeaders.UserAgent.Add (versionInfo);

            return httpClient;
        }

        private static string GetApplicationVersion () {
            return Assembly.GetExecutingAssembly ().GetName ().Version.ToString ();
        }
    }
}
