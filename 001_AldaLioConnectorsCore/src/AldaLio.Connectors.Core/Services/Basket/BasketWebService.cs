/*
 * Exposes basket operations as JSON script web methods. Each method forwards the call to the
 * BasketService given to the constructor and passes the service's result to WriteTo with the
 * current response. The methods therefore return void and nothing is serialized from a return
 * value.
 */
using System.Web.Script.Services;
using System.Web.Services;

namespace AldaLio.Connectors.Core.Services.Basket
{
    [ScriptService]
    public class BasketWebService : SecureWebService
    {
        private readonly BasketService basketService;

        public BasketWebService(BasketService basketService)
        {
            this.basketService = basketService;
        }

        [WebMethod, ScriptMethod(ResponseFormat = ResponseFormat.Json)]
        public void GetBasketContent()
        {
            basketService.GetBasketContent().WriteTo(Context.Response);
        }

        [WebMethod, ScriptMethod(ResponseFormat = ResponseFormat.Json)]
        public void RevalidateBasket()
        {
            basketService.RevalidateBasket().WriteTo(Context.Response);
        }

        [WebMethod, ScriptMethod(ResponseFormat = ResponseFormat.Json)]
        public void UpdateBasketItemSelection(string id, bool isSelected)
        {
            basketService.UpdateBasketItemSelection(id, isSelected).WriteTo(Context.Response);
        }

        [WebMethod, ScriptMethod(ResponseFormat = ResponseFormat.Json)]
        public void GetWordsCount()
        {
            basketService.GetWordsCount().WriteTo(Context.Response);
        }
    }
}
