/*
 * Script-callable endpoints for the temporary basket, built on SecureWebService. The content
 * endpoint writes the JSON tree to the response. The commit endpoint deserializes the JSON request
 * and commits, returning nothing.
 */
using System.Web.Services;
using System.Web.Script.Services;
using AldaLio.Connectors.Core.Settings;

namespace AldaLio.Connectors.Core.Services.Basket
{
    [ScriptService]
    public class TemporaryBasketWebService : SecureWebService
    {
        private readonly TemporaryBasketService temporaryBasketService;

        public TemporaryBasketWebService(
            TemporaryBasketService temporaryBasketService)
        {
            this.temporaryBasketService = temporaryBasketService;
        }

        [WebMethod]
        [ScriptMethod(ResponseFormat = ResponseFormat.Json)]
        public void GetTemporaryBasketContent()
        {
            temporaryBasketService.GetTemporaryBasketContent().WriteTo(Context.Response);
        }

        [WebMethod]
        [ScriptMethod]
        public void CommitTemporaryBasket(string request)
        {
            // A request missing ExcludedItemIds leaves that property null.
            var commitTemporaryBasketRequest = JsonExtensions.JsonDeserialize<CommitTemporaryBasketRequest>(request);
            temporaryBasketService.CommitTemporaryBasket(commitTemporaryBasketRequest);
        }
    }
}
