/*
 * Stored result for one translated content item: its reference, language, imported item reference,
 * document id, status, error message and the list of translated fields.
 */
namespace AldaLio.Connectors.EpiServer.Project
{
    using System.Collections.Generic;

    using EPiServer.Core;
    using EPiServer.Data.Dynamic;

    [EPiServerDataStore(AutomaticallyRemapStore = true)]
    public class TranslatedItemBlob
    {
        public string ErrorMessage { get; set; }

        public string ContentReference { get; set; }

        public string ImportedItemReferenceId { get; set; }

        public string Language { get; set; }

        public List<TranslatedFieldBlob> TranslatedFields { get; set; }

        public int DocumentId { get; set; }

        public int Status { get; set; }
    }
}
