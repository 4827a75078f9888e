/*
 * A data contract for a document as a required sequence of text frames, with optional metadata,
 * comment and preview. Each frame carries required text plus its own optional metadata and
 * comment.
 */
using System.Collections.Generic;
using System.Runtime.Serialization;

namespace AldaLio.Translation.Client.Contracts
{
	[DataContract]
	internal class UniversalDocumentFormat
	{
		[DataMember(Name = "frames", IsRequired = true)]
		public IEnumerable<Frame> Frames { get; set; }

		[DataMember(Name = "metadata")]
		public Dictionary<string, string> Metadata { get; set; }

		[DataMember(Name = "comment")]
		public string Comment { get; set; }

		[DataMember(Name = "preview")]
		public string Preview { get; set; }
	}

	[DataContract]
	internal class Frame
	{
		[DataMember(Name = "text", IsRequired = true)]
		public string Text { get; set; }

		[DataMember(Name = "metadata")]
		public Dictionary<string, string> Metadata { get; set; }

		[DataMember(Name = "comment")]
		public string Comment { get; set; }
	}
}
