/*
 * Reads and writes the current user's checkout choices through the checkout metadata repository:
 * work area, service, terminology, invoicing account, briefing and target languages.
 * GetCheckoutData copies the stored values into a CheckoutDataResponse, with the language mappings
 * re-wrapped as settings LanguageMapping objects, and returns it in an OkResponse.
 * SaveCheckoutData loads the current metadata, overwrites every field from the request and saves
 * it back. Both methods log any failure and rethrow it.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using AldaLio.Connectors.Core.Repository;
using AldaLio.Connectors.Core.Services.Response;
using AldaLio.Connectors.Core.Services.Settings;
using AldaLio.Connectors.Core.Settings;
using LanguageMapping = AldaLio.Connectors.Core.Services.Settings.LanguageMapping;

namespace AldaLio.Connectors.Core.Services.Basket
{
    /// <summary>
    /// Read-only snapshot sent to the client; the nullable ids stay null when nothing was chosen.
    /// </summary>
    public class CheckoutDataResponse
    {
        public CheckoutDataResponse(int? workAreaId, int? serviceId, int? terminologyId, int? invoicingAccountId, string briefing,
            IEnumerable<LanguageMapping> targetLanguages)
        {
            WorkAreaId = workAreaId;
            ServiceId = serviceId;
            TerminologyId = terminologyId;
            InvoicingAccountId = invoicingAccountId;
            Briefing = briefing;
            // ToArray runs the lazy language projection from GetCheckoutData here, which is still
            // inside that method's try block, so mapping errors are logged there too.
            TargetLanguages = targetLanguages.ToArray();
        }

        public int? WorkAreaId { get; }
        public int? ServiceId { get; }
        public int? TerminologyId { get; }
        public int? InvoicingAccountId { get; }
        public string Briefing { get; }
        public LanguageMapping[] TargetLanguages { get; }
    }
    
    public class CheckoutDataService
    {
        private readonly ICurrentUserCheckoutMetadataRepository userCheckoutMetadataRepository;
        private readonly IConnectorSettingsRepository connectorSettingsRepository;

        public CheckoutDataService(ICurrentUserCheckoutMetadataRepository userCheckoutMetadataRepository, 
            IConnectorSettingsRepository connectorSettingsRepository)
        {
            this.userCheckoutMetadataRepository = userCheckoutMetadataRepository;
            this.connectorSettingsRepository = connectorSettingsRepository;
        }

        public IResponse GetCheckoutData()
        {
            try
            {
                var checkoutMetadata = userCheckoutMetadataRepository.Get();
                // Lazy query; it is only evaluated when CheckoutDataResponse copies it.
                var languages = checkoutMetadata.TargetLanguages
                    .Select(languageMapping => new LanguageMapping(languageMapping.CmsLanguage, languageMapping.CynevexLanguage));

                return new OkResponse(new CheckoutDataResponse(
                    checkoutMetadata.WorkAreaId, 
                    checkoutMetadata.ServiceId, 
                    checkoutMetadata.TerminologyId, 
                    checkoutMetadata.AccountId, 
                    checkoutMetadata.Briefing,
                    languages));
            }
            catch (Exception ex)
            {
                ConnectorContext.Log.Error("Error while getting checkout data.", ex);
                // A bare throw keeps the original stack trace after logging.
                throw;
            }
        }

        public void SaveCheckoutData(SaveCheckoutDataRequest request)
        {
            try
            {
                var sessionMetadata = userCheckoutMetadataRepository.Get();

                // Each culture name becomes a CultureInfo, then a CmsLanguage, then the configured
                // mapping for that language. A name CultureInfo rejects makes the save throw.
                // Names whose mapping lookup yields null are dropped. For example,
                // ["de-DE","fr-FR"] with only de-DE configured stores one mapping. A null array
                // stores an empty list.
                sessionMetadata.TargetLanguages = request.CmsTargetLanguages
                    ?.Select(ToCultureInfo)
                    .Select(ToCmsLanguage)
                    .Select(ToLanguageMapping)
                    .Where(tl => tl != null)
                    .ToList() ?? new List<ILanguageMapping>();

                // Every field is overwritten unconditionally, so a null in the request clears the
                // stored value.
                sessionMetadata.AccountId = request.InvoicingAccountId;
                sessionMetadata.TerminologyId = request.TerminologyId;
                sessionMetadata.WorkAreaId = request.WorkAreaId;
                sessionMetadata.ServiceId = request.ServiceId;
                sessionMetadata.Briefing = request.Briefing;

                userCheckoutMetadataRepository.Save(sessionMetadata);
            }
            catch (Exception ex)
            {
                ConnectorContext.Log.Error("Error while saving checkout data.", ex);
                throw;
            }
        }

        private ILanguageMapping ToLanguageMapping(CmsLanguage cmsLanguage)
        {
            // Connector settings are fetched again for each language in the request.
            return connectorSettingsRepository.GetConnectorSettings().LanguageMappings.GetByCmsLanguageNameOrDefault(cmsLanguage.Language);
        }

        private static System.Globalization.CultureInfo ToCultureInfo(string language)
        {
            return new System.Globalization.CultureInfo(language);
        }

        private static CmsLanguage ToCmsLanguage(System.Globalization.CultureInfo cultureInfo)
        {
            return new CmsLanguage(cultureInfo);
        }
    }
}
