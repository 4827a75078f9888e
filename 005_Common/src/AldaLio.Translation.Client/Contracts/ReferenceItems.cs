/*
 * Data contracts for reference items: products, work areas and terminologies as required id/name
 * pairs. Statistics carry a total item count plus per-language figures of translated items and
 * optional traffic.
 */
using System.Runtime.Serialization;

namespace AldaLio.Translation.Client.Contracts
{
	[DataContract]
	internal class Product
	{
		[DataMember(Name = "id", IsRequired = true)]
		public int Id { get; set; }

		[DataMember(Name = "name", IsRequired = true)]
		public string Name { get; set; }
	}

	[DataContract]
	internal class WorkArea
	{
		[DataMember(Name = "id", IsRequired = true)]
		public int Id { get; set; }

		[DataMember(Name = "name", IsRequired = true)]
		public string Name { get; set; }
	}

	[DataContract]
	internal class Terminology
	{
		[DataMember(Name = "id", IsRequired = true)]
		public int Id { get; set; }

		[DataMember(Name = "name", IsRequired = true)]
		public string Name { get; set; }
	}

	[DataContract]
	internal class Statistics
	{
		[DataMember(Name = "totalItems", IsRequired = true)]
		public int TotalItems { get; set; }

		[DataMember(Name = "languages", IsRequired = true)]
		public LanguageStatistics[] Languages { get; set; }
	}

	[DataContract]
	internal class LanguageStatistics
	{
		[DataMember(Name = "language", IsRequired = true)]
		public string Language { get; set; }

		[DataMember(Name = "translatedItems", IsRequired = true)]
		public int TranslatedItems { get; set; }

		/// <summary>
		/// Traffic is the only member here without IsRequired and is nullable, so a payload that
		/// leaves it out deserializes with null instead of failing.
		/// </summary>
		[DataMember(Name = "traffic")]
		public int? Traffic { get; set; }
	}
}
