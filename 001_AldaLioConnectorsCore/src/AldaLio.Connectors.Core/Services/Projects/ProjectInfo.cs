/*
 * Immutable summary of a project: its CynevexId, correlation Guid, name and status, all fixed at
 * construction.
 */
namespace AldaLio.Connectors.Core.Services.Projects {
    using System;

    public class ProjectInfo {
        public ProjectInfo(int cynevexId, Guid correlationId, string name, string status) {
            this.CynevexId = cynevexId;
            this.CorrelationId = correlationId;
            this.Name = name;
            this.Status = status;
        }

        public int CynevexId { get; }
        public Guid CorrelationId { get; }
        public string Name { get; }
        public string Status { get; }
    }
}
