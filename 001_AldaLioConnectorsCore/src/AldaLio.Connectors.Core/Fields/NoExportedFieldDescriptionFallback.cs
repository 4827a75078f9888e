/*
 * Fallback that never supplies a description, so FieldImporter passes unmatched exportable fields
 * a null description.
 */
namespace AldaLio.Connectors.Core.Fields
{
    public class NoExportedFieldDescriptionFallback : IUnmatchedExportedFieldDescriptionFallback
    {
        public ExportedFieldDescription GetFallbackDescription(IField field)
        {
            return null;
        }
    }
}
