/*
 * Converts a translated field to a property-id string plus its translated content, and back.
 */
using AldaLio.Connectors.Core.Project;
using AldaLio.EpiServer.Translation.AddOn.Extensions;

namespace AldaLio.EpiServer.Translation.AddOn.Repository.Entities.Projects {
    public class TranslatedPropertyDto {
        public string PropertyId { get; set; }
        public string TranslatedContent { get; set; }

        public static TranslatedPropertyDto FromTranslatedField(TranslatedField translatedField) {
            return new TranslatedPropertyDto {
                PropertyId = translatedField.FieldId.ToString(), TranslatedContent = translatedField.TranslatedContent
            };
        }

        public TranslatedField ToTranslatedField() {
            // Restoring relies on GetPropertyId parsing the text that FieldId.ToString wrote, so
            // changing either side breaks saved data.
            return new TranslatedField(PropertyId.GetPropertyId(), TranslatedContent);
        }
    }
}
