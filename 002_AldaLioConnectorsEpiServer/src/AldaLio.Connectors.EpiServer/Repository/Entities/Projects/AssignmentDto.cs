/*
 * Serializable copy of a translation assignment. FromAssignment flattens an IEpiAssignment, its
 * two language mappings and its translated items into nested DTOs. ToAssignment rebuilds an
 * EpiAssignment from them by calling each nested DTO's own conversion.
 */
using System.Collections.Generic;
using System.Linq;
using AldaLio.Connectors.Core.Project;

namespace AldaLio.Connectors.EpiServer.Repository.Entities.Projects
{
    public class AssignmentDto
    {
        public List<TranslatedItemDto> TranslatedItems { get; set; }
        public LanguageMappingDto SourceLanguageMapping { get; set; }
        public LanguageMappingDto TargetLanguageMapping { get; set; }
        public int CynevexId { get; set; }
        public int? EpiProjectId { get; set; }

        public static AssignmentDto FromAssignment(IEpiAssignment assignment)
        {
            return new AssignmentDto
            {
                CynevexId = assignment.CynevexId,
                SourceLanguageMapping = LanguageMappingDto.FromLanguageMapping(assignment.SourceLanguageMapping),
                TargetLanguageMapping = LanguageMappingDto.FromLanguageMapping(assignment.TargetLanguageMapping),
                TranslatedItems = assignment.TranslatedItems.Select(TranslatedItemDto.FromTranslatedItem).ToList(),
                EpiProjectId = assignment.EpiProjectId
            };
        }

        public IAssignment ToAssignment()
        {
            // TranslatedItems and both language mappings must be non-null here, or the conversion
            // throws NullReferenceException.
            return new EpiAssignment(CynevexId, TranslatedItems.Select(i => i.ToTranslatedItem()).ToList(), SourceLanguageMapping.ToLanguageMapping(), TargetLanguageMapping.ToLanguageMapping())
            {
                // A null EpiProjectId carries through unchanged.
                EpiProjectId = EpiProjectId
            };
        }
    }
}
