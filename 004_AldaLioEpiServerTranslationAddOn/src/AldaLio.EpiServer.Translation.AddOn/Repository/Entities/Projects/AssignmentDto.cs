/*
 * Converts an Assignment to a JSON-friendly shape and back. Language mappings and translated items
 * go through their own DTO converters, and ProjectDto calls these methods for each assignment in a
 * project.
 */
using System.Linq;
using AldaLio.Connectors.Core.Project;

namespace AldaLio.EpiServer.Translation.AddOn.Repository.Entities.Projects {
    public class AssignmentDto {
        public TranslatedItemDto[] TranslatedItems { get; set; }
        public LanguageMappingDto SourceLanguageMapping { get; set; }
        public LanguageMappingDto TargetLanguageMapping { get; set; }

        /// <summary>
        /// Stored as the enum's number, so renumbering AssignmentStatus members changes the meaning
        /// of saved data. Casting back accepts any int without checking it.
        /// </summary>
        public int Status { get; set; }
        public int CynevexId { get; set; }
        public string ErrorMessageKey { get; set; }

        public static AssignmentDto FromAssignment(Assignment assignment) {
            return new AssignmentDto {
                Status = (int) assignment.Status,
                ErrorMessageKey = assignment.ErrorMessageKey,
                CynevexId = assignment.CynevexId,
                SourceLanguageMapping = LanguageMappingDto.FromLanguageMapping(assignment.SourceLanguageMapping),
                TargetLanguageMapping = LanguageMappingDto.FromLanguageMapping(assignment.TargetLanguageMapping),
                TranslatedItems = assignment.TranslatedItems.Select(TranslatedItemDto.FromTranslatedItem).ToArray(),
            };
        }

        /// <summary>
        /// TranslatedItems and both mappings must be non-null; a null array makes Select throw
        /// ArgumentNullException.
        /// </summary>
        public Assignment ToAssignment() {
            return new Assignment(CynevexId,
                TranslatedItems.Select(i => i.ToTranslatedItem()).ToList(),
                SourceLanguageMapping.ToLanguageMapping(),
                TargetLanguageMapping.ToLanguageMapping()) {
                    // Set after construction, so these values override whatever the Assignment
                    // constructor assigned.
                    Status = (AssignmentStatus) Status, ErrorMessageKey = ErrorMessageKey
                };
        }
    }
}
