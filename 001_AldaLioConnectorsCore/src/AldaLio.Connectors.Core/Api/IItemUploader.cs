/*
 * Declares turning a non-uploaded basket item into an uploaded one.
 */
using System.Threading.Tasks;
using AldaLio.Connectors.Core.Basket;

namespace AldaLio.Connectors.Core.Api
{
    public interface IItemUploader
    {
        Task<IUploadedBasketItem> Upload(INonUploadedBasketItem item);
    }
}
