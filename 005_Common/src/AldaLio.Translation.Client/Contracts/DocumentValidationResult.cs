/*
 * Validation reply with a required status and an error list that is not required, so it may be
 * absent or null.
 */
using System.Collections.Generic;
using System.Runtime.Serialization;

namespace AldaLio.Translation.Client.Contracts
{
	[DataContract]
	internal class DocumentValidationResult
	{
		[DataMember(Name = "status", IsRequired = true)]
		public DocumentValidationStatus Status { get; set; }

		[DataMember(Name = "errors")]
		public IList<DocumentValidationError> Errors { get; set; }
	}
}
