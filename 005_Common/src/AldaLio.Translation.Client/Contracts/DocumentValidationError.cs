/*
 * One validation error: the index of the frame it concerns and its message, both required.
 */
using System.Runtime.Serialization;

namespace AldaLio.Translation.Client.Contracts
{
	[DataContract]
	internal class DocumentValidationError
	{
		[DataMember(Name = "frameIndex", IsRequired = true)]
		public int FrameIndex { get; set; }

		[DataMember(Name = "message", IsRequired = true)]
		public string Message { get; set; }
	}
}
