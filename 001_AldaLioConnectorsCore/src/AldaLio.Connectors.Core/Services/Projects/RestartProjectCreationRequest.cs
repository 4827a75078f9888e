/*
 * Holds request and result shapes for project creation and document reimport as plain settable
 * properties.
 */
using AldaLio.Connectors.Core.Settings;

namespace AldaLio.Connectors.Core.Services.Projects
{
    /// <summary>
    /// Used for raw machine translation only
    /// </summary>
    public class RawMachineTranslationProjectCreationRequest : BasicProjectCreationRequest
    {
        public int ServiceId { get; set; }
        public int InvoicingAccountId { get; set; }
        public string SourceLanguage { get; set; }
        public string[] CmsTargetLanguages { get; set; }
    }

    public class ReImportFailedDocument : ImportedDocument
    {
        /// <summary>
        /// Adds error text and exception details to an imported document.
        /// </summary>
        public string ErrorMessage { get; set; }
        public string ExceptionInfo { get; set; }
    }

    public class ReImportDocumentRequest : ReImportRequest
    {
        /// <summary>
        /// Numeric id of the document the request refers to.
        /// </summary>
        public int DocumentId { get; set; }
    }
}
