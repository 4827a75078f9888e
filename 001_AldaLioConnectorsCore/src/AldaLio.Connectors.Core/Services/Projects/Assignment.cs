/*
 * Per-target-language translation job as sent in JSON: the language display names, a status string
 * and its documents.
 */
namespace AldaLio.Connectors.Core.Services.Projects {
    public class Assignment {
        public string SourceLanguageDisplayName { get; set; }
        public string TargetLanguageDisplayName { get; set; }
        public string TargetLanguage { get; set; }
        public string Status { get; set; }

        public Document[] Documents { get; set; }
    }
}
