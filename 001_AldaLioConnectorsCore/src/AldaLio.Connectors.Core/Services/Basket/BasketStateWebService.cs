/*
 * Exposes the basket language restriction as a script-callable web method that writes the
 * service's response straight into the current HTTP response.
 */
using System.Web.Script.Services;
using System.Web.Services;

namespace AldaLio.Connectors.Core.Services.Basket
{
    [ScriptService]
    public class BasketStateWebService : SecureWebService
    {
        private readonly BasketStateService basketStateService;
        public BasketStateWebService(BasketStateService basketStateService)
        {
            this.basketStateService = basketStateService;
        }

        [WebMethod, ScriptMethod(ResponseFormat = ResponseFormat.Json)]
        public void GetBasketState()
        {
            // The method returns nothing; the result reaches the caller only through WriteTo.
            basketStateService.GetBasketState().WriteTo(Context.Response);
        }
    }
}
