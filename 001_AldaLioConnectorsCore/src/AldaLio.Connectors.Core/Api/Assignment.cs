/*
 * Connector-side view of one translation assignment. CreateProjectAsync fills only Id, the two
 * languages and ValidDocumentIds, leaving Documents and Status unset.
 */
using System.Collections.Generic;
using System.Globalization;
using Assignments = AldaLio.Translation.Client;

namespace AldaLio.Connectors.Core.Api
{
    public class Assignment
    {
        public CultureInfo TargetLanguage { get; set; }
        public CultureInfo SourceLanguage { get; set; }
        public IReadOnlyCollection<int> ValidDocumentIds { get; set; }
        public int Id { get; set; }
        public IReadOnlyCollection<DeliveredDocument> Documents { get; set; }
        public Assignments.AssignmentStatus Status { get; set; }
    }
}
