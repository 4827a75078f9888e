/*
 * Synchronizes stored mapping items with a fresh list of cultures, invoicing accounts, products,
 * terminologies or work areas. Each method loads the stored items once. For each incoming item it
 * updates the stored item whose MappedItemId matches, or adds a new one if none does. It then
 * strikes matched items off the loaded list and deletes whatever remains. The five methods follow
 * the same steps and differ only in the manager calls and the key compared: LCID for cultures, Id
 * for the rest.
 */
using System.Collections.Generic;
using System.Globalization;
using System.Linq;

namespace AldaLio.Connectors.Core.MappingItems
{
    public class MappingItemsHelper
    {
        /// <summary>
        /// Only dependency; every read and write of stored items goes through it.
        /// </summary>
        readonly IMappingItemsManager mappingItemsManager;

        public MappingItemsHelper(IMappingItemsManager mappingItemsManager)
        {
            this.mappingItemsManager = mappingItemsManager;
        }

        /// <summary>
        /// Example: stored items exist for LCIDs 1033 and 1031, and the incoming cultures are 1033
        /// and 1036. Then 1033 is updated, 1036 is added, and 1031, left over after matching, is
        /// deleted.
        /// </summary>
        public void CreateCultureInfoMappingItems(List<CultureInfo> cultureInfos)
        {
            if (cultureInfos == null)
            {
                throw new System.ArgumentNullException(nameof(cultureInfos));
            }

            // An empty list returns before anything is read, so it leaves every stored item in
            // place rather than deleting them all.
            if (!cultureInfos.Any())
            {
                return;
            }

            // A null result is allowed; every incoming culture is then added and nothing is
            // deleted.
            var existingCultureItems = mappingItemsManager.GetCultureInfos();

            foreach (var cultureInfo in cultureInfos)
            {
                // Linear search for each incoming culture. If several stored items share an LCID,
                // only the first is matched, and the rest end up deleted.
                var cultureItem = existingCultureItems?.FirstOrDefault(item => cultureInfo.LCID == item.MappedItemId);

                if (cultureItem == null)
                {
                    mappingItemsManager.AddCultureInfo(cultureInfo);
                }
                else
                {
                    mappingItemsManager.UpdateCultureInfo(cultureItem, cultureInfo);
                }

                // Striking the match off the loaded list is what marks it as kept. A second
                // incoming culture with the same LCID then finds no item and is added as a new
                // one. When nothing matched, Remove with null just returns false. The list
                // returned by the manager is changed in place.
                existingCultureItems?.Remove(cultureItem);
            }

            if (existingCultureItems == null)
            {
                return;
            }

            // Leftovers are stored items with no incoming counterpart. DeleteCultureInfo must not
            // change this list while it is being enumerated, or the enumerator throws.
            foreach (var cultureItem in existingCultureItems)
            {
                mappingItemsManager.DeleteCultureInfo(cultureItem);
            }
        }

        /// <summary>
        /// Same steps as the culture method, matching invoicing account Id to MappedItemId; an
        /// empty list deletes nothing.
        /// </summary>
        public void CreateInvoicingAccountMapingItems(List<InvoicingAccount> invoicingAccounts)
        {
            if (invoicingAccounts == null)
            {
                throw new System.ArgumentNullException(nameof(invoicingAccounts));
            }

            if (!invoicingAccounts.Any())
            {
                return;
            }

            var existingInvoicingAccountItems = mappingItemsManager.GetInvoicingAccounts();

            foreach (var invoicingAccount in invoicingAccounts)
            {
                var invoicingAccountItem = existingInvoicingAccountItems?.FirstOrDefault(item => invoicingAccount.Id == item.MappedItemId);

                if (invoicingAccountItem == null)
                {
                    mappingItemsManager.AddInvoicingAccount(invoicingAccount);
                }
                else
                {
                    mappingItemsManager.UpdateInvoicingAccount(invoicingAccountItem, invoicingAccount);
                }

                existingInvoicingAccountItems?.Remove(invoicingAccountItem);
            }

            if (existingInvoicingAccountItems == null)
            {
                return;
            }

            foreach (var invoicingAccountItem in existingInvoicingAccountItems)
            {
                mappingItemsManager.DeleteInvoicingAccount(invoicingAccountItem);
            }
        }

        /// <summary>
        /// Same steps as the culture method, keyed on product Id.
        /// </summary>
        public void CreateProductMapingItems(List<Product> products)
        {
            if (products == null)
            {
                throw new System.ArgumentNullException(nameof(products));
            }

            if (!products.Any())
            {
                return;
            }

            var existingProductItems = mappingItemsManager.GetProducts();

            foreach (var product in products)
            {
                var productItem = existingProductItems?.FirstOrDefault(item => product.Id == item.MappedItemId);

                if (productItem == null)
                {
                    mappingItemsManager.AddProduct(product);
                }
                else
                {
                    mappingItemsManager.UpdateProduct(productItem, product);
                }

                existingProductItems?.Remove(productItem);
            }

            if (existingProductItems == null)
            {
                return;
            }

            foreach (var productItem in existingProductItems)
            {
                mappingItemsManager.DeleteProduct(productItem);
            }
        }

        /// <summary>
        /// Same steps, keyed on terminology Id; updates and deletes go through the
        /// Termonology-spelled manager methods.
        /// </summary>
        public void CreateTerminologyMapingItems(List<Terminology> terminologies)
        {
            if (terminologies == null)
            {
                throw new System.ArgumentNullException(nameof(terminologies));
            }

            if (!terminologies.Any())
            {
                return;
            }

            var existingTerminologyItems = mappingItemsManager.GetTerminologies();

            foreach (var terminology in terminologies)
            {
                var terminologyItem = existingTerminologyItems?.FirstOrDefault(item => terminology.Id == item.MappedItemId);

                if (terminologyItem == null)
                {
                    mappingItemsManager.AddTerminology(terminology);
                }
                else
                {
                    mappingItemsManager.UpdateTermonology(terminologyItem, terminology);
                }

                existingTerminologyItems?.Remove(terminologyItem);
            }

            if (existingTerminologyItems == null)
            {
                return;
            }

            foreach (var terminologyItem in existingTerminologyItems)
            {
                mappingItemsManager.DeleteTermonology(terminologyItem);
            }
        }

        /// <summary>
        /// Same steps, keyed on work area Id.
        /// </summary>
        public void CreateWorkAreaMapingItems(List<WorkArea> workAreas)
        {
            if (workAreas == null)
            {
                throw new System.ArgumentNullException(nameof(workAreas));
            }

            if (!workAreas.Any())
            {
                return;
            }

            var existingWorkAreaItems = mappingItemsManager.GetWorkAreas();

            foreach (var workArea in workAreas)
            {
                var workAreaItem = existingWorkAreaItems?.FirstOrDefault(item => workArea.Id == item.MappedItemId);

                if (workAreaItem == null)
                {
                    mappingItemsManager.AddWorkArea(workArea);
                }
                else
                {
                    mappingItemsManager.UpdateWorkArea(workAreaItem, workArea);
                }

                existingWorkAreaItems?.Remove(workAreaItem);
            }

            if (existingWorkAreaItems == null)
            {
                return;
            }

            foreach (var workAreaItem in existingWorkAreaItems)
            {
                mappingItemsManager.DeleteWorkArea(workAreaItem);
            }
        }
    }
}
