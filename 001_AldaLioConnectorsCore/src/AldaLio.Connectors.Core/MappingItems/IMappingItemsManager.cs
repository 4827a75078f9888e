/*
 * Store of mapping items for five kinds of reference data, each with the same add, update, delete
 * and list operations. MappingItemsHelper drives it to keep stored items in step with lists from
 * the service.
 */
using System.Collections.Generic;
using System.Globalization;

namespace AldaLio.Connectors.Core.MappingItems
{
    public interface IMappingItemsManager
    {
        void AddCultureInfo(CultureInfo cultureInfo);
        /// <summary>
        /// Update receives the stored item found by the helper, together with the fresh value to
        /// apply to it.
        /// </summary>
        void UpdateCultureInfo(MappingItem cultureItem, CultureInfo cultureInfo);
        void DeleteCultureInfo(MappingItem cultureItem);
        /// <summary>
        /// The helper removes entries from the returned list and tolerates a null result.
        /// </summary>
        List<MappingItem> GetCultureInfos();

        void AddInvoicingAccount(InvoicingAccount invoicingAccount);
        void UpdateInvoicingAccount(MappingItem invoicingAccountItem, InvoicingAccount invoicingAccount);
        void DeleteInvoicingAccount(MappingItem invoicingAccountItem);
        List<MappingItem> GetInvoicingAccounts();

        void AddProduct(Product product);
        void UpdateProduct(MappingItem productItem, Product product);
        void DeleteProduct(MappingItem productItem);
        List<MappingItem> GetProducts();

        void AddTerminology(Terminology terminology);
        void UpdateTermonology(MappingItem termonologyItem, Terminology terminology);
        void DeleteTermonology(MappingItem terminologyItem);
        List<MappingItem> GetTerminologies();

        void AddWorkArea(WorkArea workArea);
        void UpdateWorkArea(MappingItem workAreaItem, WorkArea workArea);
        void DeleteWorkArea(MappingItem workAreaItem);
        List<MappingItem> GetWorkAreas();
    }
}
