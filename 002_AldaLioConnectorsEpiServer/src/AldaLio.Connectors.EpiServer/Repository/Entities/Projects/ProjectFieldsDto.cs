using System;
using System.Collections.Generic;
using System.Linq;
using AldaLio.Connectors.Core.Project;

namespace AldaLio.Connectors.EpiServer.Repository.Entities.Projects
{
    /// <summary>
    /// Serializable form of the exported field lists for a project, holding one
    /// ProjectFieldsItemDto per content item. It converts to and from ProjectFields, keeping the
    /// project id.
    /// </summary>
    public class ProjectFieldsDto
    {
        /// <summary>
        /// Items starts empty, so a newly created DTO converts to a ProjectFields with no items.
        /// </summary>
        public List<ProjectFieldsItemDto> Items { get; set; } = new List<ProjectFieldsItemDto>();
        public Guid ProjectId { get; set; }

        public static ProjectFieldsDto FromProjectFields(ProjectFields projectFields)
        {
            return new ProjectFieldsDto
            {
                ProjectId = projectFields.ProjectId,
                Items = projectFields.ProjectFieldsItems.Select(ProjectFieldsItemDto.FromProjectFieldsItem).ToList()
            };
        }

        public ProjectFields ToProjectFields()
        {
            return new ProjectFields(ProjectId, Items.Select(item => item.ToProjectFieldsItem()).ToList());
        }
    }
}
