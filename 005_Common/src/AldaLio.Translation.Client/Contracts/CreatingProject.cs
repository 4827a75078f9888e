/*
 * Request body for creating a project: source document ids, target language codes and ordering
 * details under camel-case wire names. No member is marked required, so nothing here enforces that
 * a field is filled.
 */
using System;
using System.Runtime.Serialization;

namespace AldaLio.Translation.Client.Contracts
{
	[DataContract]
	internal class CreatingProject
	{
		[DataMember(Name = "sourceDocuments")]
		public int[] SourceDocuments { get; set; }

		[DataMember(Name = "targetLanguages")]
		public string[] TargetLanguages { get; set; }

		[DataMember(Name = "correlationId")]
		public string CorrelationId { get; set; }

		[DataMember(Name = "title")]
		public string Title { get; set; }

		[DataMember(Name = "briefing")]
		public string Briefing { get; set; }

		[DataMember(Name = "purchaseOrderNumber")]
		public string PurchaseOrderNumber { get; set; }

		/// <summary>
		/// A non-nullable DateTime, so an unset deadline still carries default(DateTime).
		/// </summary>
		[DataMember(Name = "deadline")]
		public DateTime Deadline { get; set; }

		/// <summary>
		/// WorkArea and Product are nullable and can carry null, while InvoicingAccount and
		/// Terminology are plain ints that hold 0 when unset.
		/// </summary>
		[DataMember(Name = "workArea")]
		public int? WorkArea { get; set; }

		[DataMember(Name = "product")]
		public int? Product { get; set; }

		[DataMember(Name = "invoicingAccount")]
		public int InvoicingAccount { get; set; }

		[DataMember(Name = "terminology")]
		public int Terminology { get; set; }

		[DataMember(Name = "isDemo")]
		public bool IsDemo { get; set; }
	}
}
