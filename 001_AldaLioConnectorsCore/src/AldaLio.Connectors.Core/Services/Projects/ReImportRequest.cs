/*
 * Identifies one assignment of a project for a reimport, by project Guid, assignment id and target
 * language.
 */
namespace AldaLio.Connectors.Core.Services.Projects {
    using System;

    public class ReImportRequest {
        public Guid ProjectId { get; set; }
        public int AssignmentId { get; set; }
        public string TargetLanguage { get; set; }
    }
}
