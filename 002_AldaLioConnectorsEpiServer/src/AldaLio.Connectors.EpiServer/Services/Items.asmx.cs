/*
 * Exposes the shared items web service for EPiServer, building its items service from a new
 * EPiServer factory each time an instance is constructed.
 */
using AldaLio.Connectors.Core;
using AldaLio.Connectors.Core.Services;
using AldaLio.Connectors.Core.Services.Items;

namespace AldaLio.Connectors.EpiServer.Services
{
    public class Items : ItemsWebService
    {
        public Items()
            : base(CreateWebServiceFactory().CreateItemsService())
        {
        }

        #region Repositories
        private static PureDiWebServiceFactory CreateWebServiceFactory()
        {
            return new EpiserverPureDiWebServiceFactory();
        }
        #endregion
    }
}
