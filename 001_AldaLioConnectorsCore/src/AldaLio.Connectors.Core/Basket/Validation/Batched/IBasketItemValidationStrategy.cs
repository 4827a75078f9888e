/*
 * Declares a validation step applied to a single basket item.
 */
using System.Threading.Tasks;

namespace AldaLio.Connectors.Core.Basket.Validation.Batched
{
    public interface IBasketItemValidationStrategy
    {
        Task<IBasketItem> Validate(IBasketItem item);
    }
}
