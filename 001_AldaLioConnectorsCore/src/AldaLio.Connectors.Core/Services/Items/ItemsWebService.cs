/*
 * Exposes item field lookup as a script-callable web method that forwards all four arguments
 * unchanged and writes the result into the current HTTP response. Nothing is returned from the
 * method itself.
 */
using System.Web;
using System.Web.Script.Services;
using System.Web.Services;

namespace AldaLio.Connectors.Core.Services.Items
{
    [ScriptService]
    public class ItemsWebService : SecureWebService
    {
        private readonly ItemsService itemsService;
        public ItemsWebService(ItemsService itemsService)
        {
            this.itemsService = itemsService;
        }

        [WebMethod, ScriptMethod]
        public void GetItemFields(string itemId, string cmsLanguage, string lwLanguage, int version)
        {
            itemsService.GetItemFields(itemId, cmsLanguage, lwLanguage, version).WriteTo(Context.Response);
        }
    }
}
