/*
 * One translated field of an item, given as a field id and its translated text.
 */
using EPiServer.Data.Dynamic;

namespace AldaLio.EpiServer.Translation.AddOn.Project
{
    [EPiServerDataStore(AutomaticallyRemapStore = true)]
    public class TranslatedFieldBlob
    {
        public string FieldId { get; set; }
        public string TranslatedContent { get; set; }
    }
}
