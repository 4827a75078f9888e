/*
 * Invoicing account as read from the services: numeric id, name and currency, all three marked
 * required.
 */
using System.Runtime.Serialization;

namespace AldaLio.Translation.Client.Contracts
{
	[DataContract]
	internal class InvoicingAccount
	{
		[DataMember(Name = "id", IsRequired = true)]
		public int Id { get; set; }

		[DataMember(Name = "name", IsRequired = true)]
		public string Name { get; set; }

		[DataMember(Name = "currency", IsRequired = true)]
		public string Currency { get; set; }
	}
}
