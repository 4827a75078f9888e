/*
 * Getter-only pairing of a project id with the field descriptions exported per item. The
 * collection is stored exactly as passed in.
 */
namespace AldaLio.Connectors.Core.Project
{
    using System;
    using System.Collections.Generic;

    public class ProjectFields
    {
        public Guid ProjectId { get; }

        public IReadOnlyCollection<ProjectFieldsItem> ProjectFieldsItems { get; }

        public ProjectFields(Guid projectId, IReadOnlyCollection<ProjectFieldsItem> projectFieldsItems)
        {
            ProjectId = projectId;
            ProjectFieldsItems = projectFieldsItems;
        }
    }
}
