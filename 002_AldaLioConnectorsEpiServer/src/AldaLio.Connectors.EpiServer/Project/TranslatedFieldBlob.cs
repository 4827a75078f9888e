/*
 * Stored pair of a field id and the translated text returned for it.
 */
namespace AldaLio.Connectors.EpiServer.Project
{
    using EPiServer.Data.Dynamic;

    [EPiServerDataStore(AutomaticallyRemapStore = true)]
    public class TranslatedFieldBlob
    {
        public string FieldId { get; set; }

        public string TranslatedContent { get; set; }
    }
}
