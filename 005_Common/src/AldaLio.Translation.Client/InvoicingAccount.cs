using System;
using System.Collections.Generic;
using System.Linq;
using System.Net.Http;
using System.Threading.Tasks;

namespace AldaLio.Translation.Client {
    using Contracts;

    /// <summary>
    /// Represents an price list account in the translation agency.
    /// </summary>
    public class InvoicingAccount {
        private readonly int id;
        private readonly string name;
        private readonly string currency;

        internal InvoicingAccount (int id, string name, string currency) {
            this.id = id;
            this.name = name;
            this.currency = currency;
        }

        #region Queries

        /// <summary>
        /// Gets the list of price list accounts available for the company.
        /// </summary>
        public static Lazy<Task<IReadOnlyList<InvoicingAccount>>> AvailableAccounts {
            // Returns the Lazy held by the expirable cache. Awaiting it yields the account list
            // fetched by GetAvailableAccountsAsync.
            get { return ExpirableAvailableAccounts.Value; }
        }

        #endregion

        #region Public members

        /// <summary>
        /// Gets the identifier of the price list account.
        /// </summary>
        public int Id {
            get { return id; }
        }
        /// <summary>
        /// Gets the name of the price list account.
        /// </summary>
        public string Name {
            get { return name; }
        }
        /// <summary>
        /// Gets the ISO-4217 code of the currency of the price list account.
        /// </summary>
        public string Currency {
            get { return currency; }
        }

        #endregion

        #region Static members

        internal static void ResetCache () {
            // Invalidates the cached account list held by ExpirableAvailableAccounts.
            ExpirableAvailableAccounts.Invalidate ();
        }

        /// <summary>
        /// The list's lifetime is the response's max-age, or Settings.DefaultPollingDelay when
        /// there is none.
        /// </summary>
        private static async Task<LimitedValidity<IReadOnlyList<InvoicingAccount>>> GetAvailableAccountsAsync () {
            try {
                HttpResponseMessage response = await Infrastructure.HttpClient.GetAsync ("invoices/accounts").ConfigureAwait (false);
                // Error statuses are handled before the body is parsed as an array of accounts.
                ExceptionHelpers.HandleCommonErrors (response);

                var accounts = (await response.Content.ReadAsAsync<Contracts.InvoicingAccount[]> ().ConfigureAwait (false))
                                    .Select (a => new AldaLio.Translation.Client.InvoicingAccount (a.Id, a.Name, a.Currency))
                                    .ToList ();
                return new LimitedValidity<IReadOnlyList<InvoicingAccount>> (accounts, response.Headers.DetectValidityTime ());
            }
            catch (Exception exception) {
                // Every failure, including those raised by HandleCommonErrors or by parsing,
                // reaches the caller only through MapHttpClientException.
                throw ExceptionHelpers.MapHttpClientException (exception);
            }
        }

        /// <summary>
        /// Placeholder with id -1 and XTS, the ISO-4217 code reserved for testing.
        /// </summary>
        internal static readonly InvoicingAccount Unknown = new InvoicingAccount (-1, "Unknown", "XTS");

        private static readonly AsyncExpirableLazy<IReadOnlyList<InvoicingAccount>> ExpirableAvailableAccounts =
            new AsyncExpirableLazy<IReadOnlyList<InvoicingAccount>> (GetAvailableAccountsAsync);
        #endregion
    }
}
