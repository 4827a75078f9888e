/*
 * State of a project still being created, keyed by correlation id, with the ids of assignments
 * already ready; all three members are required.
 */
using System.Runtime.Serialization;

namespace AldaLio.Translation.Client.Contracts
{
	[DataContract]
	internal class PendingProject
	{
		[DataMember(Name = "correlationId", IsRequired = true)]
		public string CorrelationId { get; set; }

		[DataMember(Name = "status", IsRequired = true)]
		public ProjectStatus Status { get; set; }

		[DataMember(Name = "readyAssignments", IsRequired = true)]
		public int[] ReadyAssignments { get; set; }
	}
}
