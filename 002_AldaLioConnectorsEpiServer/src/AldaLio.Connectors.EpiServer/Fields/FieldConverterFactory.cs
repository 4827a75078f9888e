/*
 * Assembles the production converter graph. One field importer is shared by the list element
 * factory and the Episerver converter. An Episerver URL segment generator comes from the service
 * locator and is wrapped in the local generator type. A property extractor and a validator built
 * from connector settings complete the graph.
 */
namespace AldaLio.Connectors.EpiServer.Fields
{
    using Connectors.Core;
    using Connectors.Core.Fields;
    using EPiServer.Core;
    using List;

    internal static class FieldConverterFactory
    {
        public static IFieldConverter<PropertyData> Create()
        {
            var fieldImporter = FieldImporterFactory.Create();
            // List element properties get their own converter with a ValidateAll validator,
            // separate from the settings-based validator used for page properties.
            var listElementFactory = new ListElementFactory(new ListElementFieldConverter(new ValidateAll<ListElementProperty>()), fieldImporter);
            var serviceLocator = new EpiserverServiceLocator();
            // This is the Episerver interface, fully qualified to keep it apart from the local
            // IUrlSegmentGenerator that wraps it below.
            var urlSegmentGenerator = serviceLocator.GetInstance<EPiServer.Web.IUrlSegmentGenerator>();
            return new EpiserverFieldConverter(
                PropertyExtractorFactory.Create(),
                fieldImporter,
                new EpiserverFieldValidator(ConnectorSettingsRepositoryFactory.Create()),
                listElementFactory,
                new UrlSegmentGenerator(urlSegmentGenerator));
        }
    }
}
