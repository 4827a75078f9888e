namespace AldaLio.Translation.Client
{
	/// <summary>
	///     Status of a translation project.
	/// </summary>
	public enum ProjectStatus
	{
		/// <summary>
		/// Members take implicit values 0, 1 and 2, so reordering them changes each value.
		/// </summary>
		Active,
		Finished,
		Cancelled
	}

	/// <summary>
	///     Status of an assignment (the translation into one target language).
	/// </summary>
	public enum AssignmentStatus
	{
		InProgress,
		Finished,
		Cancelled
	}

	/// <summary>
	///     Result of the validation of an uploaded document.
	/// </summary>
	public enum DocumentValidationStatus
	{
		Succeeded,
		Failed
	}
}
