/*
 * Builds a fully wired BasketValidationJob by hand. The settings repository and the environment
 * feed the translation client library, and that one library instance is shared by the item
 * uploader and the item validator. The AllStepsAtOnce flag of WebConfigConfiguration chooses the
 * per-item strategy, and Batched wraps it together with an item repository. The job receives the
 * batched strategy, a basket repository and the connector log.
 */
using AldaLio.Connectors.Core.Api;
using AldaLio.Connectors.Core.Basket.Validation;
using AldaLio.Connectors.Core.Basket.Validation.Batched;
using AldaLio.Connectors.Core.Configuration;
using AldaLio.Connectors.EpiServer.Fields;
using AldaLio.Connectors.EpiServer.Repository;
using ConnectorContext = AldaLio.Connectors.Core.ConnectorContext;

namespace AldaLio.Connectors.EpiServer.Basket
{
    internal static class BasketValidationJobFactory
    {
        public static BasketValidationJob Create()
        {
            var connectorSettingsRepository = ConnectorSettingsRepositoryFactory.Create();

            var environment = new EpiserverEnvironment();

            var translationClientLibrary = TranslationClientLibraryFactory
                .Create(connectorSettingsRepository, environment);

            var previewLinkGenerator = PreviewLinkGeneratorFactory.Create();

            var fieldFactory = FieldFactoryFactory.Create();

            var itemUploader = new ItemUploader(previewLinkGenerator, translationClientLibrary, fieldFactory);

            var itemValidator = new ItemValidator(translationClientLibrary);

            var webConfigConfiguration = new WebConfigConfiguration();

            IBasketItemValidationStrategy basketItemValidationStrategy;

            // When AllStepsAtOnce is false the OneStepAtATime strategy is used. Both strategies
            // get the same uploader and validator instances.
            if (!webConfigConfiguration.AllStepsAtOnce)
            {
                basketItemValidationStrategy = new OneStepAtATime(itemUploader, itemValidator);
            }
            else
            {
                basketItemValidationStrategy = new AllStepsAtOnce(itemUploader, itemValidator);
            }

            // The same configuration object goes to Batched, so the strategy choice and the
            // batching read one settings source.
            var batchingBasketValidationStrategy = new Batched(webConfigConfiguration,
                basketItemValidationStrategy,
                ItemRepositoryFactory.Create());
            
            return new BasketValidationJob(
                batchingBasketValidationStrategy, 
                BasketRepositoryFactory.Create(), 
                ConnectorContext.Log);
        }
    }
}
