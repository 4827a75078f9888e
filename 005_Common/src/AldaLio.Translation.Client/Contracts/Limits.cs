/*
 * Carries one limit, the maximum number of documents per project, marked required.
 */
using System.Runtime.Serialization;

namespace AldaLio.Translation.Client.Contracts
{
	[DataContract]
	internal class Limits
	{
		[DataMember(Name = "maxDocumentsPerProject", IsRequired = true)]
		public int MaxDocumentsPerProject { get; set; }
	}
}
