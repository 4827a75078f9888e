/*
 * Contract for reading translation settings: two getters return single settings objects, and the
 * rest return sequences of mapping entries such as products and terminologies.
 */
using System.Collections.Generic;
using AldaLio.Connectors.Core.MappingItems;

namespace AldaLio.Connectors.Core.TranslationSettings
{
    public interface ITranslationSettingsManager
    {
        ConnectionSettings GetConnectionSettings();

        IEnumerable<Product> GetProductMappings();

        IEnumerable<Terminology> GetTerminologyMappings();

        IEnumerable<WorkArea> GetWorkAreaMappings();

        IEnumerable<InvoicingAccount> GetInvoicingAccountMappings();

        IEnumerable<CultureConformity> GetCultureMappings();

        MiscSettings GetMiscellaneousSettings();
    }
}
