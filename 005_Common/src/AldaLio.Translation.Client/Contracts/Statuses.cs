using System.Runtime.Serialization;

namespace AldaLio.Translation.Client.Contracts
{
	// Enums travel as numbers: the values are fixed.
	[DataContract]
	internal enum ProjectStatus
	{
		// The project is still being created.
		[EnumMember] Active = 0,
		[EnumMember] Finished = 1,
		[EnumMember] Cancelled = 2,
		// The project is created and its assignments are being translated.
		[EnumMember] InProgress = 3
	}

	/// <summary>
	/// The numbers 1 and 2 match ProjectStatus, but 0 means InProgress here rather than Active.
	/// </summary>
	[DataContract]
	internal enum AssignmentStatus
	{
		[EnumMember] InProgress = 0,
		[EnumMember] Finished = 1,
		[EnumMember] Cancelled = 2
	}

	/// <summary>
	/// Only Succeeded and Failed are final. Document treats NotRequested as "not started" and
	/// Pending as "wait and re-read".
	/// </summary>
	[DataContract]
	internal enum DocumentValidationStatus
	{
		[EnumMember] NotRequested = 0,
		[EnumMember] Pending = 1,
		[EnumMember] Succeeded = 2,
		[EnumMember] Failed = 3
	}
}
