/*
 * Declares a fallback description for a field with no matching description.
 */
namespace AldaLio.Connectors.Core.Fields
{
    public interface IUnmatchedExportedFieldDescriptionFallback
    {
        ExportedFieldDescription GetFallbackDescription(
            IField field);
    }
}
