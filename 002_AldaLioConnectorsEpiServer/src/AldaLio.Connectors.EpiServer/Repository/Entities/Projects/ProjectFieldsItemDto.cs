/*
 * Serializable form of one content item's exported field descriptions. The item id is stored as a
 * string by ToString and read back with ContentReferenceId.Parse. The descriptions go through
 * ToDtos and ToDescription.
 */
using System.Linq;
using AldaLio.Connectors.Core.Project;

namespace AldaLio.Connectors.EpiServer.Repository.Entities.Projects
{
    public class ProjectFieldsItemDto
    {
        public string ItemId { get; set; }
        /// <summary>
        /// Defaults to an empty array, so ToProjectFieldsItem yields an empty list rather than
        /// failing on a new DTO.
        /// </summary>
        public ExportedFieldDescriptionDto[] ExportedFieldDescriptions { get; set; } = new ExportedFieldDescriptionDto[0];

        public static ProjectFieldsItemDto FromProjectFieldsItem(ProjectFieldsItem projectFieldItem)
        {
            return new ProjectFieldsItemDto
            {
                ItemId = projectFieldItem.ItemId.ToString(),
                ExportedFieldDescriptions = projectFieldItem.ExportedFieldDescriptions.ToDtos()
            };
        }

        public ProjectFieldsItem ToProjectFieldsItem()
        {
            return new ProjectFieldsItem(ContentReferenceId.Parse(ItemId), ExportedFieldDescriptions.Select(x => x.ToDescription()).ToList());
        }
    }
}
