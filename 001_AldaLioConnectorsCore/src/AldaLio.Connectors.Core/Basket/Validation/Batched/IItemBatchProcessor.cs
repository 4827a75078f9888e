/*
 * Declares processing one batch of basket items into a result collection.
 */
using System.Collections.Generic;
using System.Threading.Tasks;

namespace AldaLio.Connectors.Core.Basket.Validation.Batched
{
    public interface IItemBatchProcessor
    {
        Task<IReadOnlyCollection<IBasketItem>> Process(IReadOnlyCollection<IBasketItem> batch);
    }
}
