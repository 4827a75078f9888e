/*
 * Exposes the platform access check as a script-callable web method. The response from
 * PlatformAccessService writes its own JSON body into the current HTTP response.
 */
namespace AldaLio.Connectors.Core.Services.PlatformAccess {
    using System.Web.Script.Services;
    using System.Web.Services;

    [ScriptService]
    public class PlatformAccessWebService : SecureWebService {
        private readonly PlatformAccessService platformAccessService;

        public PlatformAccessWebService(PlatformAccessService platformAccessService) {
            this.platformAccessService = platformAccessService;
        }

        [WebMethod]
        [ScriptMethod(ResponseFormat = ResponseFormat.Json)]
        public void GetVerificationStatus() {
            this.platformAccessService.GetVerificationStatus().WriteTo(Context.Response);
        }
    }
}
