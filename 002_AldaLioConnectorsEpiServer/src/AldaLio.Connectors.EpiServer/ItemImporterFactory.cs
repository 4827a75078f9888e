/*
 * Builds an item importer wired to Episerver's content repository from the service locator, plus
 * newly created field importer, property extractor and field converter instances.
 */
using EPiServer;
using AldaLio.Connectors.Core.Project;
using AldaLio.Connectors.EpiServer.Fields;

namespace AldaLio.Connectors.EpiServer
{
    internal static class ItemImporterFactory
    {
        public static IItemImporter Create()
        {
            var locator = new EpiserverServiceLocator();
            return new EpiItemImporter(locator.GetInstance<IContentRepository>(),
                FieldImporterFactory.Create(),
                PropertyExtractorFactory.Create(),
                FieldConverterFactory.Create());
        }
    }
}
