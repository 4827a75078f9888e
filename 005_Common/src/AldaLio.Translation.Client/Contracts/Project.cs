/*
 * A data contract pairing a project's status with its created-project info; both JSON members are
 * required.
 */
using System.Runtime.Serialization;

namespace AldaLio.Translation.Client.Contracts
{
	[DataContract]
	internal class Project
	{
		[DataMember(Name = "status", IsRequired = true)]
		public ProjectStatus Status { get; set; }

		[DataMember(Name = "info", IsRequired = true)]
		public CreatedProject Info { get; set; }
	}
}
