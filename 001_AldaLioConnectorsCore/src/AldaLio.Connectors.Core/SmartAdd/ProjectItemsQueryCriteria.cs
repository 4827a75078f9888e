/*
 * Holds the project GUID a project-items query runs for; Guid.Empty is not rejected.
 */
using System;

namespace AldaLio.Connectors.Core.SmartAdd
{
    public class ProjectItemsQueryCriteria
    {
        public Guid ProjectId { get; }

        public ProjectItemsQueryCriteria(Guid projectId)
        {
            ProjectId = projectId;
        }
    }
}
