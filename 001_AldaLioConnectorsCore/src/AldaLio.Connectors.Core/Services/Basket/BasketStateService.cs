/*
 * Reports which language the current basket is restricted to, and logs and rethrows any failure.
 */
using System;
using AldaLio.Connectors.Core.Repository;
using AldaLio.Connectors.Core.Services.Response;

namespace AldaLio.Connectors.Core.Services.Basket
{
    public class BasketStateService
    {
        private readonly ICurrentUserBasketRepository basketRepository;

        public BasketStateService(ICurrentUserBasketRepository basketRepository)
        {
            this.basketRepository = basketRepository;
        }

        public IResponse GetBasketState()
        {
            try
            {
                // The null-conditional read means a basket with no language yields a null
                // LanguageRestriction instead of an exception.
                var response = new { LanguageRestriction = basketRepository.GetBasket().Language?.Name };
                return new OkResponse(response);
            }
            catch (Exception ex)
            {
                ConnectorContext.Log.Error("Error while getting basket state.", ex);
                throw;
            }
        }
    }
}
