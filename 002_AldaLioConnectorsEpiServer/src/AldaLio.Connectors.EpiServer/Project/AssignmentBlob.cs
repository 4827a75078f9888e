/*
 * Stored record of one assignment: a source-to-target language pair, its translated items, a
 * status code, a Cynevex id and error text. The store remaps automatically when the class shape
 * changes.
 */
namespace AldaLio.Connectors.EpiServer.Project
{
    using System.Collections.Generic;

    using EPiServer.Data.Dynamic;

    [EPiServerDataStore(AutomaticallyRemapStore = true)]
    public class AssignmentBlob
    {
        public List<TranslatedItemBlob> TranslatedItems { get; set; }

        public string SourceLanguage { get; set; }

        public string TargetLanguage { get; set; }

        public int Status { get; set; }

        public int CynevexId { get; set; }

        public string ErrorMessage { get; set; }
    }
}
