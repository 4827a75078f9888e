/*
 * Converts a TranslatedField to a string property id plus its translated content, and back.
 */
using AldaLio.Connectors.Core.Project;
using AldaLio.Connectors.EpiServer.Extensions;

namespace AldaLio.Connectors.EpiServer.Repository.Entities.Projects
{
    public class TranslatedPropertyDto
    {
        public string PropertyId { get; set; }
        public string TranslatedContent { get; set; }

        public static TranslatedPropertyDto FromTranslatedField(TranslatedField translatedField)
        {
            return new TranslatedPropertyDto
            {
                PropertyId = translatedField.FieldId.ToString(),
                TranslatedContent = translatedField.TranslatedContent
            };
        }

        /// <summary>
        /// The id round-trips as text: FieldId.ToString() writes it in FromTranslatedField, and
        /// GetPropertyId() turns that text back into an id here.
        /// </summary>
        public TranslatedField ToTranslatedField()
        {
            return new TranslatedField(PropertyId.GetPropertyId(), TranslatedContent);
        }
    }
}
