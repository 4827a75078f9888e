using System;
using System.Collections.Generic;
using System.Linq;

namespace AldaLio.Translation.Client {
    /// <summary>
    /// A piece of text in a document, with its metadata and a comment.
    /// </summary>
    public class Frame {
        private readonly string text;
        private readonly Dictionary<string, string> metadata;
        private readonly string comment;

        /// <summary>
        /// Initializes a new instance of the <see cref="Frame" /> class without metadata and comment.
        /// </summary>
        /// <param name="text">The text of the frame.</param>
        public Frame (string text)
            : this (text, new Dictionary<string, string> ()) { }

        /// <summary>
        /// Initializes a new instance of the <see cref="Frame" /> class without comment.
        /// </summary>
        /// <param name="text">The text of the frame.</param>
        /// <param name="metadata">The metadata of the frame.</param>
        public Frame (string text, IEnumerable<KeyValuePair<string, string>> metadata)
            : this (text, metadata, string.Empty) { }

        /// <summary>
        /// Initializes a new instance of the <see cref="Frame" /> class.
        /// </summary>
        /// <param name="text">The text of the frame.</param>
        /// <param name="metadata">The metadata of the frame.</param>
        /// <param name="comment">A comment on the frame.</param>
        public Frame (string text, IEnumerable<KeyValuePair<string, string>> metadata, string comment) {
            // All three arguments are required. The shorter constructors pass an empty dictionary
            // and an empty comment, never null.
            if (text == null) {
                throw new ArgumentNullException ("text");
            }
            if (metadata == null) {
                throw new ArgumentNullException ("metadata");
            }
            if (comment == null) {
                throw new ArgumentNullException ("comment");
            }

            this.text = text;
            // Copies the pairs into a new dictionary, so later changes to the caller's collection
            // do not reach the frame. A duplicate key throws ArgumentException and a null key
            // throws ArgumentNullException.
            this.metadata = metadata.ToDictionary (pair => pair.Key, pair => pair.Value);
            this.comment = comment;
        }

        /// <summary>
        /// Gets the text of the frame.
        /// </summary>
        public string Text {
            get { return text; }
        }
        /// <summary>
        /// Gets the metadata of the frame.
        /// </summary>
        public IReadOnlyDictionary<string, string> Metadata {
            // Returns the frame's own copy under the read-only interface.
            get { return metadata; }
        }
        /// <summary>
        /// Gets the comment on the frame.
        /// </summary>
        public string Comment {
            get { return comment; }
        }
    }
}
