/*
 * Declares validating an uploaded item, which yields any basket item kind.
 */
using System.Threading.Tasks;
using AldaLio.Connectors.Core.Basket;

namespace AldaLio.Connectors.Core.Api
{
    public interface IItemValidator
    {
        Task<IBasketItem> Validate(IUploadedBasketItem item);
    }
}
