/*
 * Wires a field factory from newly created content-repository, property-extractor and
 * field-converter instances, so callers need only this one entry point.
 */
using AldaLio.Connectors.Core.Fields;
using AldaLio.Connectors.EpiServer.Repository;

namespace AldaLio.Connectors.EpiServer.Fields
{
    internal static class FieldFactoryFactory
    {
        public static IFieldFactory Create() =>
            new EpiserverFieldFactory(
                ContentRepositoryFactory.Create(),
                PropertyExtractorFactory.Create(),
                FieldConverterFactory.Create());
    }
}
