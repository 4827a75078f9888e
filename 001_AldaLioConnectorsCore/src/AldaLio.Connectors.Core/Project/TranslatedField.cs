/*
 * Immutable value that pairs a field's id with its translated content; both are set once in the
 * constructor.
 */
namespace AldaLio.Connectors.Core.Project
{
    public class TranslatedField
    {
        public TranslatedField(string fieldId, string translatedContent)
        {
            FieldId = fieldId;
            TranslatedContent = translatedContent;
        }

        public string FieldId { get; }
        public string TranslatedContent { get; }
    }
}
