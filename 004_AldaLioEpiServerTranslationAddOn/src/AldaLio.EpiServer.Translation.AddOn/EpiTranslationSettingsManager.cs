/*
 * Reads the stored connector settings and turns them into the connector core's types. Each method
 * builds a new EpiSettingsRepository and reads the whole settings object on every call. Missing or
 * empty mapping lists are logged as a warning and yield an empty list instead of null. Invoicing
 * accounts are also checked against the accounts that the translation service API returns.
 */
using System.Collections.Generic;
using System.Linq;
using EPiServer;
using EPiServer.Data;
using EPiServer.Framework.Localization;
using AldaLio.Connectors.Core;
using AldaLio.Connectors.Core.MappingItems;
using AldaLio.Connectors.Core.TranslationSettings;
using AldaLio.EpiServer.Translation.AddOn.Repository;
using Newtonsoft.Json;

namespace AldaLio.EpiServer.Translation.AddOn
{
    public class EpiTranslationSettingsManager : ITranslationSettingsManager
    {
        /// <summary>
        /// When the endpoint is null or the key is null or empty, both values come back as empty
        /// strings; otherwise the endpoint's original string and the key are returned.
        /// </summary>
        public ConnectionSettings GetConnectionSettings()
        {
            var settingsRepository = new EpiSettingsRepository();

            var connectionSettings = settingsRepository.GetSettings().ConnectionSettings;

            if (connectionSettings?.Endpoint == null || string.IsNullOrEmpty(connectionSettings.Key))
            {
                return new ConnectionSettings(string.Empty, string.Empty);
            }

            return new ConnectionSettings(connectionSettings.Endpoint.OriginalString, connectionSettings.Key);
        }

        public IEnumerable<Product> GetProductMappings()
        {
            var settingsRepository = new EpiSettingsRepository();

            var products = settingsRepository.GetSettings().ProductMappings;

            if (products == null || !products.Any())
            {
                ConnectorContext.Log.Warning("Product mappings settings item was not found.");
                return new List<Product>();
            }

            // Each stored mapping becomes a core Product built from its id and name; ToList
            // returns a materialised list.
            return products.Select(epiProductMapping => new Product(epiProductMapping.CynevexId, epiProductMapping.Name))
                .ToList();
        }

        public IEnumerable<Terminology> GetTerminologyMappings()
        {
            var settingsRepository = new EpiSettingsRepository();

            var terminologies = settingsRepository.GetSettings().TerminologyMappings;

            if (terminologies == null || !terminologies.Any())
            {
                ConnectorContext.Log.Warning("Terminology mappings settings item was not found.");
                return new List<Terminology>();
            }

            // Terminology mappings are converted the same way, from id and name.
            return terminologies.Select(
                    epiTerminologyMapping => new Terminology(epiTerminologyMapping.CynevexId, epiTerminologyMapping.Name))
                .ToList();
        }

        public IEnumerable<WorkArea> GetWorkAreaMappings()
        {
            var settingsRepository = new EpiSettingsRepository();

            var workAreas = settingsRepository.GetSettings().WorkAreaMappings;

            if (workAreas == null || !workAreas.Any())
            {
                ConnectorContext.Log.Warning("Work areas mappings settings item was not found.");
                return new List<WorkArea>();
            }

            // Work area mappings are converted from id and name, like products.
            return workAreas
                .Select(epiWorkAreaMapping => new WorkArea(epiWorkAreaMapping.CynevexId, epiWorkAreaMapping.Name))
                .ToList();
        }

        /// <summary>
        /// Returns only the stored mappings whose id matches an account from the API. Name and
        /// currency are taken from the API account, and stored entries without a match are dropped.
        /// </summary>
        public IEnumerable<InvoicingAccount> GetInvoicingAccountMappings()
        {
            var settingsRepository = new EpiSettingsRepository();

            var invoicingAccounts = settingsRepository.GetSettings().InvoicingAccountMappings;

            if (invoicingAccounts == null || !invoicingAccounts.Any())
            {
                ConnectorContext.Log.Warning("Invoicing accounts mappings settings item was not found.");
                return new List<InvoicingAccount>();
            }

            var connectorInvoicingAccountMappings = new List<InvoicingAccount>();
            // The API manager is built from a new settings manager and a new environment. If it is
            // null, an empty account list is used, so every mapping is dropped.
            var apiManager = ApiManager.CreateApiManager(new EpiTranslationSettingsManager(), new EpiserverEnvironment());
            var lwInvoicingAccounts = apiManager != null
                ? apiManager.GetAldaLioInvoicingAccounts()
                : new List<AldaLio.Translation.Client.InvoicingAccount>();
            foreach (var epiInvoicingAccountMapping in invoicingAccounts)
            {
                var connectorInvoicingAccount =
                    lwInvoicingAccounts.FirstOrDefault(x => x.Id == epiInvoicingAccountMapping.CynevexId);
                if (connectorInvoicingAccount != null)
                {
                    connectorInvoicingAccountMappings.Add(new InvoicingAccount(connectorInvoicingAccount.Id, connectorInvoicingAccount.Name, connectorInvoicingAccount.Currency));
                }
            }

            return connectorInvoicingAccountMappings;
        }

        /// <summary>
        /// Pairs each stored CMS language with its service-side language.
        /// </summary>
        public IEnumerable<CultureConformity> GetCultureMappings()
        {
            var settingsRepository = new EpiSettingsRepository();

            var cultureMappings = settingsRepository.GetSettings().CultureMappings;

            if (cultureMappings == null || !cultureMappings.Any())
            {
                ConnectorContext.Log.Warning("Culture mappings settings item was not found.");
                return new List<CultureConformity>();
            }

            return cultureMappings
                .Select(epiCultureMapping =>
                    new CultureConformity(epiCultureMapping.CmsLanguage, epiCultureMapping.CynevexLanguage)).ToList();
        }

        /// <summary>
        /// Takes the project name prefix and basket item limit from the global settings and demo
        /// mode from the connection settings; the fourth value is always an empty string.
        /// </summary>
        public MiscSettings GetMiscellaneousSettings()
        {
            var settingsRepository = new EpiSettingsRepository();

            var settings = settingsRepository.GetSettings();
            return new MiscSettings(settings.GlobalSettings.ProjectNamePrefix, settings.ConnectionSettings.IsDemoMode,
                settings.GlobalSettings.BasketItemLimit, string.Empty);
        }
    }
}
