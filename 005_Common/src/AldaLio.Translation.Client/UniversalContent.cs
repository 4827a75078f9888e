using System;
using System.Collections.Generic;

namespace AldaLio.Translation.Client
{
	/// <summary>
	///     Represent a document sent to or obtained from the Translation Agency.
	///     Content is available via <see cref="UniversalContentRequest"/> or <see cref="UniversalContentDiffRequest"/> classes.
	/// </summary>
	public class UniversalContent
	{
		/// <summary>
		/// All four fields are fixed at construction.
		/// </summary>
		private readonly IReadOnlyList<Frame> frames;
		private readonly IReadOnlyDictionary<string, string> metadata;
		private readonly string comment;
		private readonly Uri preview;

		/// <summary>
		/// No preview, so HasPreview is false and Preview throws.
		/// </summary>
		internal UniversalContent(IReadOnlyList<Frame> frames, Dictionary<string, string> metadata, string comment)
		{
			this.frames = frames;
			// The dictionary is stored as passed, not copied. Later changes through the original
			// reference show here.
			this.metadata = metadata;
			this.comment = comment;
		}

		internal UniversalContent(IReadOnlyList<Frame> frames, Dictionary<string, string> metadata, string comment, Uri preview)
		{
			this.frames = frames;
			this.metadata = metadata;
			this.comment = comment;
			// A null preview here behaves the same as the constructor without one.
			this.preview = preview;
		}

		/// <summary>
		///     Gets the list of frames that contains particular strings available for translation in this document.
		/// </summary>
		public IReadOnlyList<Frame> Frames
		{
			get { return frames; }
		}

		/// <summary>
		///     Gets document metadata.
		/// </summary>
		public IReadOnlyDictionary<string, string> Metadata
		{
			get { return metadata; }
		}

		/// <summary>
		///     Gets the comment associated with this document.
		/// </summary>
		public string Comment
		{
			get { return comment; }
		}


		/// <summary>
		///     Gets a value indicating whether a preview file is available for this document.
		/// </summary>
		public bool HasPreview
		{
			get { return preview != null; }
		}

		/// <summary>
		///     Gets the absolute URL to the preview file.
		/// </summary>
		/// <exception cref="InvalidOperationException">
		///     There is no preview file.
		///     Use the <see cref="HasPreview"/> property to check whether there is a preview file before making a call.
		/// </exception>
		public Uri Preview
		{
			get
			{
				// Throws instead of returning null. Callers check HasPreview first.
				if (preview == null)
					throw new InvalidOperationException();

				return preview;
			}
		}
	}
}
