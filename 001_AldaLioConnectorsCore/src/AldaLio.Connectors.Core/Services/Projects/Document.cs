/*
 * Per-item entry of an assignment: its CynevexId, a status string, and the source item's path and
 * URL.
 */
namespace AldaLio.Connectors.Core.Services.Projects {
    public class Document {
        public int CynevexId { get; set; }
        public string Status { get; set; }
        public string SourcePath { get; set; }
        public string SourceUrl { get; set; }
    }
}
