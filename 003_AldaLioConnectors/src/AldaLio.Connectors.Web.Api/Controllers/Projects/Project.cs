/*
 * API model for one project; ProjectMapper fills CreationDate with an ISO 8601 string and Status
 * with a ProjectStatusKey value.
 */
using System;

namespace AldaLio.Connectors.Web.Api.Controllers.Projects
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
    }
}
