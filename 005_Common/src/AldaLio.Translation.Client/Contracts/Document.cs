/*
 * Wire form of a document, carrying only its required numeric id.
 */
using System.Runtime.Serialization;

namespace AldaLio.Translation.Client.Contracts
{
	[DataContract]
	internal class Document
	{
		[DataMember(Name = "id", IsRequired = true)]
		public int Id { get; set; }
	}
}
