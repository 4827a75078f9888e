/*
 * Translates failures of calls to the translation agency into the library's own exceptions.
 * MapHttpClientException sorts an exception caught around an HTTP call by its type.
 * HandleCommonErrors turns a non-success response status into a thrown exception before the caller
 * reads the body, and a 401 or 403 also disables the shared HttpClient in Infrastructure.
 */
using System;
using System.Net;
using System.Net.Http;
using System.Runtime.ExceptionServices;
using System.Runtime.Serialization;
using System.Threading.Tasks;

namespace AldaLio.Translation.Client {
    internal static class ExceptionHelpers {
        //http://msdn.microsoft.com/en-us/library/dd997420.aspx
        //http://msdn.microsoft.com/en-us/library/dn589789.aspx
        public static Exception MapHttpClientException (this Exception originalException, bool isCancellationRequested = false) {
            // Rethrowing through ExceptionDispatchInfo lets the catch blocks below sort the
            // exception by type while keeping its original stack trace. Any type not caught here
            // leaves the method as the original exception, so every path ends in a throw.
            try {
                ExceptionDispatchInfo.Capture (originalException).Throw ();
                return originalException;
            }
            catch (HttpRequestException exception) {
                throw new ServiceNotAvailableException ("Translation agency services are not available.", exception);
            }
            catch (SerializationException exception) {
                throw new TranslationException (
                    "Error occurred during communication with the translation agency.", exception);
            }
            catch (TaskCanceledException exception) {
                // A cancellation the caller asked for is rethrown unchanged; otherwise the
                // cancelled task is treated as the HTTP request timing out.
                if (isCancellationRequested) {
                    throw;
                }

                throw new TranslationException (
                    "The time, allocated for translation agency services to respond, has expired.", exception);
            }
        }

        public static void HandleCommonErrors (this HttpResponseMessage response) {
            if (response.IsSuccessStatusCode) {
                return;
            }

            // Either status replaces the shared client with one that always throws, so later
            // requests fail at once until Infrastructure.ResetHttpClient is called.
            if (response.StatusCode == HttpStatusCode.Unauthorized || response.StatusCode == HttpStatusCode.Forbidden) {
                Infrastructure.UnauthorizeHttpRequests ();
                throw new UnauthorizedAccessException ("The private key was rejected by the translation agency.");
            }

            if (response.StatusCode == HttpStatusCode.ServiceUnavailable) {
                throw new ServiceNotAvailableException ("Translation agency services are not available.");
            }

            // A 429 response carries the wait in seconds in X-RemainingPeriod, so a value of "30"
            // gives a TooManyRequestsException of 30 seconds. A missing, repeated or non-numeric
            // header falls back to a plain TranslationException.
            if ((int) response.StatusCode == 429) {
                int remainingTime;
                if (!response.Headers.TryGetNumber ("X-RemainingPeriod", out remainingTime)) {
                    throw new TranslationException ();
                }

                throw new TooManyRequestsException (TimeSpan.FromSeconds (remainingTime));
            }

            throw new TranslationException ();
        }
    }
}
