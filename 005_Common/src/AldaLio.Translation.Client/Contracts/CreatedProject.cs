/*
 * Holds a created project's id, url, correlation id, title and assignments; all five are marked
 * required, so a reply lacking any of them fails deserialization where IsRequired is honored.
 */
using System.Runtime.Serialization;

namespace AldaLio.Translation.Client.Contracts
{
	[DataContract]
	internal class CreatedProject
	{
		[DataMember(Name = "id", IsRequired = true)]
		public int Id { get; set; }

		[DataMember(Name = "url", IsRequired = true)]
		public string Url { get; set; }

		[DataMember(Name = "correlationId", IsRequired = true)]
		public string CorrelationId { get; set; }

		[DataMember(Name = "title", IsRequired = true)]
		public string Title { get; set; }

		[DataMember(Name = "assignments", IsRequired = true)]
		public Assignment[] Assignments { get; set; }
	}
}
