/*
 * Stores one item of a temporary project: its content reference as a string, the document id, the
 * version, the language mapping and the exported field descriptions. It converts the item to this
 * record and back.
 */
using System.Linq;
using AldaLio.Connectors.Core.Ids;
using AldaLio.Connectors.Core.Project;
using AldaLio.Connectors.EpiServer.Repository.Entities.Projects;

namespace AldaLio.Connectors.EpiServer.Repository.Entities.TemporaryProjects
{
    public class TemporaryProjectItemDto
    {
        public string ContentReference { get; set; }
        public int DocumentId { get; set; }
        public int Version { get; set; }
        public LanguageMappingDto Language { get; set; }
        public ExportedFieldDescriptionDto[] ExportedFieldDescriptions { get; set; }

        /// <summary>
        /// New instances start with an empty description array, so ToTemporaryProjectItem can
        /// enumerate it.
        /// </summary>
        public TemporaryProjectItemDto()
        {
            ExportedFieldDescriptions = new ExportedFieldDescriptionDto[0];
        }

        /// <summary>
        /// The item id is stored through ToString, and that text is what ContentReferenceId.Parse
        /// reads back later.
        /// </summary>
        public static TemporaryProjectItemDto FromTemporaryProjectItem(ITemporaryProjectItem temporaryProjectItem)
        {
            return new TemporaryProjectItemDto
            {
                ContentReference = temporaryProjectItem.Id.ToString(),
                Language = LanguageMappingDto.FromLanguageMapping(temporaryProjectItem.Language),                
                DocumentId = temporaryProjectItem.DocumentId,
                Version = temporaryProjectItem.Version,
                ExportedFieldDescriptions = temporaryProjectItem.ExportedFieldDescriptions.ToDtos()
            };
        }

        /// <summary>
        /// Language must be non-null. The field descriptions are passed as a lazy Select, not a
        /// materialised array.
        /// </summary>
        public ITemporaryProjectItem ToTemporaryProjectItem()
        {
            return new TemporaryProjectItem(
                ContentReferenceId.Parse(ContentReference),
                DocumentId,
                Version,
                Language.ToLanguageMapping(), 
                ExportedFieldDescriptions.Select(m => m.ToDescription()));
        }
    }
}
