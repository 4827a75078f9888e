/*
 * Reads values from response headers: how long a fetched result may be cached, and a single
 * integer header value.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net.Http.Headers;

namespace AldaLio.Translation.Client {
    internal static class HttpResponseHeadersExtensions {
        public static TimeSpan DetectValidityTime (this HttpResponseHeaders headers) {
            if (headers.CacheControl == null) {
                return Settings.DefaultPollingDelay;
            }

            // For example, "Cache-Control: max-age=600" gives 10 minutes. A missing header or a
            // missing max-age gives Settings.DefaultPollingDelay.
            return headers.CacheControl.MaxAge ?? Settings.DefaultPollingDelay;
        }

        /// <summary>
        /// Returns false with number left at 0 when the header is absent, appears more than once,
        /// or does not parse as an int.
        /// </summary>
        public static bool TryGetNumber (this HttpResponseHeaders headers, string name, out int number) {
            number = 0;

            if (!headers.Contains (name)) {
                return false;
            }

            List<string> values = headers.GetValues (name).ToList ();
            if (values.Count > 1) {
                return false;
            }

            return int.TryParse (values.Single (), out number);
        }
    }
}
