/*
 * Script-callable endpoints for checkout data, built on SecureWebService. The get endpoint writes
 * the service's response straight to the HTTP response as JSON. The save endpoint takes a JSON
 * string, deserializes it into SaveCheckoutDataRequest and passes it to CheckoutDataService
 * without writing anything back.
 */
using System.Web.Services;
using System.Web.Script.Services;
using AldaLio.Connectors.Core.Repository;
using AldaLio.Connectors.Core.Settings;

namespace AldaLio.Connectors.Core.Services.Basket
{
    [ScriptService]
    public class CheckoutDataWebService : SecureWebService
    {
        private readonly CheckoutDataService checkoutDataService;

        public CheckoutDataWebService(
            CheckoutDataService checkoutDataService)
        {
            this.checkoutDataService = checkoutDataService;
        }

        [WebMethod]
        [ScriptMethod(ResponseFormat = ResponseFormat.Json)]
        public void GetCheckoutData()
        {
            checkoutDataService.GetCheckoutData().WriteTo(Context.Response);
        }
    
        [WebMethod]
        [ScriptMethod]
        public void SaveCheckoutData(string request)
        {
            var saveCheckoutDataRequest = JsonExtensions.JsonDeserialize<SaveCheckoutDataRequest>(request);
            checkoutDataService.SaveCheckoutData(saveCheckoutDataRequest);
        }
    }

    /// <summary>
    /// Request body for saving checkout data; CmsTargetLanguages holds culture names that are
    /// turned into CultureInfo on save.
    /// </summary>
    public class SaveCheckoutDataRequest
    {
        public string[] CmsTargetLanguages { get; set; }
        public int? InvoicingAccountId { get; set; }

        public int? WorkAreaId { get; set; }

        public int? ServiceId { get; set; }

        public int? TerminologyId { get; set; }

        public string Briefing { get; set; }
    }
}
