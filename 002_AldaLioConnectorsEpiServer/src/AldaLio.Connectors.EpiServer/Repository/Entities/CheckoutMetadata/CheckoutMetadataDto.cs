/*
 * Converts checkout metadata to a flat record and back. The deadline is stored as an ISO 8601
 * string. The owner is split into login and full name. ServiceId is stored under the name
 * ProductId.
 */
using System.Collections.Generic;
using System.Linq;
using AldaLio.Connectors.Core;
using AldaLio.Connectors.Core.Basket;
using AldaLio.Connectors.Core.Ids;

namespace AldaLio.Connectors.EpiServer.Repository.Entities.CheckoutMetadata
{
    public class CheckoutMetadataDto
    {
        public string Title { get; set; }
        public string Briefing { get; set; }
        public string Deadline { get; set; }
        public int? AccountId { get; set; }
        public int? TerminologyId { get; set; }
        public int? ProductId { get; set; }
        public int? WorkAreaId { get; set; }
        public List<LanguageMappingDto> TargetLanguages { get; set; }
        public string AuthorLogin { get; set; }
        public string AuthorFullName { get; set; }

        /// <summary>
        /// Metadata.Owner and TargetLanguages must be non-null, because both are read without
        /// checks.
        /// </summary>
        public static CheckoutMetadataDto FromProjectMetadata(ICheckoutMetadata metadata)
        {
            return new CheckoutMetadataDto
            {
                AccountId = metadata.AccountId,                
                Briefing = metadata.Briefing,
                Deadline = metadata.Deadline.ToIso8601String(),
                ProductId = metadata.ServiceId,
                TargetLanguages = metadata.TargetLanguages.Select(LanguageMappingDto.FromLanguageMapping).ToList(),
                TerminologyId = metadata.TerminologyId,
                Title = metadata.Title,
                WorkAreaId = metadata.WorkAreaId,
                AuthorFullName = metadata.Owner.FullName,
                AuthorLogin = metadata.Owner.Login
            };
        }

        /// <summary>
        /// Rebuilds the owner from the stored login and full name and parses the deadline string
        /// back. TargetLanguages must be non-null on the record.
        /// </summary>
        public ICheckoutMetadata ToProjectMetadata()
        {
            return new AldaLio.Connectors.Core.Basket.CheckoutMetadata(new User(AuthorLogin, AuthorFullName))
            {
                AccountId = AccountId,
                Briefing = Briefing,
                Deadline = Deadline.ParseAsIso8601Timestamp(),
                ServiceId = ProductId,
                TargetLanguages = TargetLanguages.Select(language => language.ToLanguageMapping()).ToList(),
                TerminologyId = TerminologyId,
                Title = Title,
                WorkAreaId = WorkAreaId
            };
        }
    }
}
