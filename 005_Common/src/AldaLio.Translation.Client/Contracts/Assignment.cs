/*
 * Describes one assignment as exchanged in JSON with the services, with wire names taken from each
 * DataMember. Every member except workArea is marked required, so a serializer that honors
 * IsRequired fails on a payload lacking any of them. Each entry in Documents pairs a source
 * document id with an optional delivered one.
 */
using System;
using System.Runtime.Serialization;

namespace AldaLio.Translation.Client.Contracts
{
	[DataContract]
	internal class Assignment
	{
		[DataMember(Name = "id", IsRequired = true)]
		public int Id { get; set; }

		[DataMember(Name = "sourceLanguage", IsRequired = true)]
		public string SourceLanguage { get; set; }

		[DataMember(Name = "targetLanguage", IsRequired = true)]
		public string TargetLanguage { get; set; }

		[DataMember(Name = "status", IsRequired = true)]
		public AssignmentStatus Status { get; set; }

		[DataMember(Name = "briefing", IsRequired = true)]
		public string Briefing { get; set; }

		[DataMember(Name = "purchaseOrderNumber", IsRequired = true)]
		public string PurchaseOrderNumber { get; set; }

		/// <summary>
		/// Nullable and not required, so the payload may omit it or carry null.
		/// </summary>
		[DataMember(Name = "workArea")]
		public int? WorkArea { get; set; }

		[DataMember(Name = "product", IsRequired = true)]
		public int Product { get; set; }

		[DataMember(Name = "invoicingAccount", IsRequired = true)]
		public int InvoicingAccount { get; set; }

		[DataMember(Name = "terminology", IsRequired = true)]
		public int Terminology { get; set; }

		[DataMember(Name = "deadline", IsRequired = true)]
		public DateTime Deadline { get; set; }

		[DataMember(Name = "documents", IsRequired = true)]
		public AssignmentDocument[] Documents { get; set; }
	}
}
