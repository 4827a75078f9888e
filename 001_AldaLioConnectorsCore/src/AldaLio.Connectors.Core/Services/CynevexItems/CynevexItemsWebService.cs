/*
 * Four parameterless JSON web methods, each asking the CynevexItemsService passed to the
 * constructor for one list: work areas, terminologies, invoicing accounts or services. Each writes
 * the service's result straight to the current response through WriteTo, which is why every method
 * returns void rather than a value for the framework to serialize.
 */
using System.Web.Script.Services;
using System.Web.Services;

namespace AldaLio.Connectors.Core.Services.CynevexItems
{
    [ScriptService]
    public class CynevexItemsWebService : SecureWebService
    {
        private readonly CynevexItemsService cynevexItemsService;

        public CynevexItemsWebService(CynevexItemsService cynevexItemsService)
        {
            this.cynevexItemsService = cynevexItemsService;
        }

        [WebMethod, ScriptMethod(ResponseFormat = ResponseFormat.Json)]
        public void GetWorkAreas()
        {
            cynevexItemsService.GetWorkAreas().WriteTo(Context.Response);
        }

        [WebMethod, ScriptMethod(ResponseFormat = ResponseFormat.Json)]
        public void GetTerminologies()
        {
            cynevexItemsService.GetTerminologies().WriteTo(Context.Response);
        }

        [WebMethod, ScriptMethod(ResponseFormat = ResponseFormat.Json)]
        public void GetInvoicingAccounts()
        {
            cynevexItemsService.GetInvoicingAccounts().WriteTo(Context.Response);
        }

        [WebMethod, ScriptMethod(ResponseFormat = ResponseFormat.Json)]
        public void GetServices()
        {
            cynevexItemsService.GetServices().WriteTo(Context.Response);
        }
    }
}
