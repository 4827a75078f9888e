/*
 * Declares validating a whole collection of basket items into a result collection.
 */
using System.Collections.Generic;
using System.Threading.Tasks;

namespace AldaLio.Connectors.Core.Basket.Validation
{
    public interface IBasketValidationStrategy
    {
        Task<IReadOnlyCollection<IBasketItem>> Validate(IReadOnlyCollection<IBasketItem> items);
    }
}
