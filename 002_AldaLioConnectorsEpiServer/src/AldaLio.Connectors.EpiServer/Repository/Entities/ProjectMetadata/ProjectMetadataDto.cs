/*
 * Converts project metadata to a flat form of strings, nullable ints and a string array, and back
 * again. FromProjectMetadata writes the deadline as ISO 8601 text, the target languages as culture
 * names and the owner as separate login and full-name fields. ToProjectMetadata rebuilds the owner
 * from those two fields and turns each language name back into a CultureInfo.
 */
using System.Globalization;
using System.Linq;
using AldaLio.Connectors.Core;
using AldaLio.Connectors.Core.Project;

namespace AldaLio.Connectors.EpiServer.Repository.Entities.ProjectMetadata
{
    public class ProjectMetadataDto
    {
        public string Title { get; set; }
        public string Briefing { get; set; }
        public string PurchaseOrderNumber { get; set; }
        /// <summary>
        /// Held as ISO 8601 text, not as a date value.
        /// </summary>
        public string Deadline { get; set; }
        public int? AccountId { get; set; }
        public int? TerminologyId { get; set; }
        public int? ProductId { get; set; }
        public int? WorkAreaId { get; set; }
        /// <summary>
        /// Culture names such as "de-DE", one per target language.
        /// </summary>
        public string[] TargetLanguages { get; set; }
        public string AuthorLogin { get; set; }
        public string AuthorFullName { get; set; }

        /// <summary>
        /// Reads Owner.Login, Owner.FullName and TargetLanguages directly, so a null Owner or null
        /// TargetLanguages throws instead of producing a partial DTO.
        /// </summary>
        public static ProjectMetadataDto FromProjectMetadata(IProjectMetadata metadata)
        {
            return new ProjectMetadataDto
            {
                AccountId = metadata.AccountId,
                Briefing = metadata.Briefing,
                Deadline = metadata.Deadline.ToIso8601String(),
                ProductId = metadata.ProductId,
                PurchaseOrderNumber = metadata.PurchaseOrderNumber,
                TargetLanguages = metadata.TargetLanguages.Select(l => l.Name).ToArray(),
                TerminologyId = metadata.TerminologyId,
                Title = metadata.Title,
                WorkAreaId = metadata.WorkAreaId,
                AuthorLogin = metadata.Owner.Login,
                AuthorFullName = metadata.Owner.FullName,
            };
        }

        /// <summary>
        /// Each stored language name goes through new CultureInfo, which throws for a name .NET
        /// does not recognise; a null TargetLanguages array also throws.
        /// </summary>
        public IProjectMetadata ToProjectMetadata()
        {
            return new Core.Project.ProjectMetadata(new User(AuthorLogin, AuthorFullName))
            {
                AccountId = AccountId,
                Briefing = Briefing,
                Deadline = Deadline.ParseAsIso8601Timestamp(),
                ProductId = ProductId,
                PurchaseOrderNumber = PurchaseOrderNumber,
                TargetLanguages = TargetLanguages.Select(l => new CultureInfo(l)).ToList(),
                TerminologyId = TerminologyId,
                Title = Title,
                WorkAreaId = WorkAreaId
            };
        }
    }
}
