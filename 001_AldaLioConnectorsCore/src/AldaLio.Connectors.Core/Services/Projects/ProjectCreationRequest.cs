/*
 * Full project creation request with the service, terminology, invoicing account, work area,
 * briefing, delivery date, source language and CMS target languages.
 */
namespace AldaLio.Connectors.Core.Services.Projects {
    using System;

    public class ProjectCreationRequest : BasicProjectCreationRequest {
        public int ServiceId { get; set; }

        public int TerminologyId { get; set; }

        public int InvoicingAccountId { get; set; }

        public int WorkAreaId { get; set; }

        public string Briefing { get; set; }

        public DateTime DeliveryDate { get; set; }

        public string SourceLanguage { get; set; }

        public string[] CmsTargetLanguages { get; set; }
    }
}
