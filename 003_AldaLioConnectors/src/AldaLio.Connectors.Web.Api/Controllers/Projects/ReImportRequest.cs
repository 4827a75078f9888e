/*
 * Request body that picks a document to re-import by assignment, document and project; the Range
 * attributes reject zero and negative ids.
 */
using System;
using System.ComponentModel.DataAnnotations;

namespace AldaLio.Connectors.Web.Api.Controllers.Projects
{
    public class ReImportRequest
    {
        [Range(1, Int32.MaxValue, ErrorMessage = "Invalid assignmentId")]
        public int AssignmentId { get; set; }

        [Range(1, Int32.MaxValue, ErrorMessage = "Invalid documentId")]
        public int DocumentId { get; set; }

        [Required]
        public Guid ProjectId { get; set; }
    }
}
