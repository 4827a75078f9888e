/*
 * Creates the default property extractor used by the field converter graph.
 */
namespace AldaLio.Connectors.EpiServer.Fields
{
    internal static class PropertyExtractorFactory
    {
        public static IPropertyExtractor Create() => new PropertyExtractor();
    }
}
