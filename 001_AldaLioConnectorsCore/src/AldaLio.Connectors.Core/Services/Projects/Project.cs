/*
 * Flat, settable project shape that the project mapper produces for responses. It holds identity,
 * descriptive text, word count, status, assignments and source language. The four nullable ids may
 * stay unset. Creation date is kept as a string, not a parsed date.
 */
using System;

namespace AldaLio.Connectors.Core.Services.Projects
{
    public class Project
    {
        public Guid CorrelationId { get; set; }

        public string Name { get; set; }

        public string Author { get; set; }

        public int WordCount { get; set; }

        public string CreationDate { get; set; }

        public string Status { get; set; }

        public Assignment[] Assignments { get; set; }

        public string SourceLanguage { get; set; }

        public int? TerminologyId { get; set; }

        public int? WorkAreaId { get; set; }

        public int? InvoicingAccountId { get; set; }

        public int? ServiceId { get; set; }
    }
}
