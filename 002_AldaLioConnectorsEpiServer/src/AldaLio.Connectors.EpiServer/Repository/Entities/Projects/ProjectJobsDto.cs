/*
 * Holds the monitored project ids; the list starts empty rather than null.
 */
using System;
using System.Collections.Generic;

namespace AldaLio.Connectors.EpiServer.Repository.Entities.Projects
{
    public class ProjectJobsDto
    {
        public List<Guid> MonitoredProjectIds { get; set; } = new List<Guid>();
    }
}
