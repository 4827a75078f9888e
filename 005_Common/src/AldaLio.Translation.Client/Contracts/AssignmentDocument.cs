/*
 * Links a required source document id to a delivered document id that is null when absent.
 */
using System.Runtime.Serialization;

namespace AldaLio.Translation.Client.Contracts
{
	[DataContract]
	internal class AssignmentDocument
	{
		[DataMember(Name = "sourceDocument", IsRequired = true)]
		public int SourceDocument { get; set; }

		[DataMember(Name = "deliveredDocument")]
		public int? DeliveredDocument { get; set; }
	}
}
