/*
 * Fetches the agency's operational limits from the "limits" endpoint and caches them in an
 * AsyncExpirableLazy. The cache lasts for as long as the response's Cache-Control max-age allows,
 * or for Settings.DefaultPollingDelay when no max-age is given.
 */
using System;
using System.Net.Http;
using System.Threading.Tasks;

namespace AldaLio.Translation.Client {
    using Contracts;

    /// <summary>
    /// Provides information about operational limits.
    /// </summary>
    internal class Limits {
        private readonly int maxDocumentsPerProject;

        private Limits (int maxDocumentsPerProject) {
            this.maxDocumentsPerProject = maxDocumentsPerProject;
        }

        #region Public members

        /// <summary>
        /// Gets the maximum allowed number of documents in a single project.
        /// </summary>
        public int MaxDocumentsPerProject {
            get { return maxDocumentsPerProject; }
        }

        #endregion

        #region Static members

        /// <summary>
        /// Shared cache of the limits; the request is made through GetLimits when a fresh value is
        /// needed.
        /// </summary>
        public static readonly AsyncExpirableLazy<Limits> Instance = new AsyncExpirableLazy<Limits> (GetLimits);

        private static async Task<LimitedValidity<Limits>> GetLimits () {
            try {
                HttpResponseMessage response = await Infrastructure.HttpClient.GetAsync ("limits").ConfigureAwait (false);
                // A non-success status throws here, before the body is read as a Contracts.Limits.
                ExceptionHelpers.HandleCommonErrors (response);

                var limits = await response.Content.ReadAsAsync<Contracts.Limits> ().ConfigureAwait (false);

                return
                    new LimitedValidity<Limits> (new Limits (limits.MaxDocumentsPerProject), response.Headers.DetectValidityTime ());
            }
            catch (Exception exception) {
                // Maps network, timeout and deserialization failures. Exceptions raised by
                // HandleCommonErrors come out unchanged.
                throw ExceptionHelpers.MapHttpClientException (exception);
            }
        }

        #endregion
    }
}
