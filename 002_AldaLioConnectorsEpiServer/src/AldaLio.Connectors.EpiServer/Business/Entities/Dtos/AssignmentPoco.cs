/*
 * Carries one assignment's state as plain data: its documents, a numeric Cynevex id, status name
 * and description, source and target language, target language name and error text.
 */
using System.Collections.Generic;

namespace AldaLio.Connectors.EpiServer.Business.Entities.Dtos
{
    public class AssignmentPoco
    {
        public List<DocumentPoco> Documents { get; set; }
        public int CynevexId { get; set; }
        public string StatusName { get; set; }
        public string StatusDescription { get; set; }
        public string SourceLanguage { get; set; }
        public string TargetLanguage { get; set; }
        public string TargetLanguageName { get; set; }
        public string Error { get; set; }
    }
}
