/*
 * Assembles a temporary basket factory around an item validator that uses the field factory and
 * the EPiServer page and block type repositories from the service locator.
 */
using AldaLio.Connectors.Core.Basket;
using AldaLio.Connectors.EpiServer.Fields;

namespace AldaLio.Connectors.EpiServer
{
    internal static class TemporaryBasketFactoryFactory
    {
        public static TemporaryBasketFactory Create()
        {
            // One settings repository serves both the validator and the basket factory, and the
            // validator loads settings from it while it is being built here.
            var connectorSettingsRepository = ConnectorSettingsRepositoryFactory.Create();
            var serviceLocator = new EpiserverServiceLocator();

            var pageRepository = serviceLocator.GetInstance<EPiServer.DataAbstraction.IContentTypeRepository<EPiServer.DataAbstraction.PageType>>();
            var blockRepository = serviceLocator.GetInstance<EPiServer.DataAbstraction.IContentTypeRepository<EPiServer.DataAbstraction.BlockType>>();

            var contentTypeRepository = new EpiserverContentTypeRepository(pageRepository, blockRepository);

            return new TemporaryBasketFactory(
                new EpiserverItemValidator(
                    connectorSettingsRepository,
                    FieldFactoryFactory.Create(),
                    contentTypeRepository),
                connectorSettingsRepository);
        }
    }
}
