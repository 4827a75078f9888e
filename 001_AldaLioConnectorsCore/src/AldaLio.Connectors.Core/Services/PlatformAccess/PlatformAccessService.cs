/*
 * Asks the API manager whether access to the platform is allowed and returns an OkResponse whose
 * body is an anonymous object with a single AccessAllowed flag. Failures are logged and rethrown.
 */
namespace AldaLio.Connectors.Core.Services.PlatformAccess {
    using System;
    using Api;
    using Response;

    public class PlatformAccessService {
        private readonly IApiManager apiManager;

        public PlatformAccessService(IApiManager apiManager) {
            this.apiManager = apiManager;
        }

        public IResponse GetVerificationStatus() {
            try {
                var accessAllowed = this.apiManager.IsAccessAllowed();
                return new OkResponse(new { AccessAllowed = accessAllowed });
            } catch (Exception e) {
                ConnectorContext.Log.Error("Error while verifying access to platform.", e);
                throw;
            }
        }
    }
}
