/*
 * Builds the field importer used for nested block and list imports, set up with a
 * NoExportedFieldDescriptionFallback.
 */
namespace AldaLio.Connectors.EpiServer.Fields
{
    using Connectors.Core.Fields;

    internal static class FieldImporterFactory
    {
        public static IFieldImporter Create() => new FieldImporter(new NoExportedFieldDescriptionFallback());
    }
}
