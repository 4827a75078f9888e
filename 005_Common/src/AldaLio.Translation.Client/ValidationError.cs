using System.Linq;
using AldaLio.Translation.Client.Contracts;

namespace AldaLio.Translation.Client {
    /// <summary>
    /// An error found in a document.
    /// </summary>
    public class DocumentValidationError {
        /// <summary>
        /// Immutable, and the constructor is internal, so only this assembly creates instances.
        /// </summary>
        private readonly int frameIndex;
        private readonly string message;

        /// <summary>
        /// Initializes a new instance of the <see cref="DocumentValidationError" /> class.
        /// </summary>
        /// <param name="frameIndex">The index of a faulty frame.</param>
        /// <param name="message">A message from the translation agency.</param>
        internal DocumentValidationError (int frameIndex, string message) {
            // frameIndex is stored as given, with no range check against the document's frames.
            this.frameIndex = frameIndex;
            this.message = message;
        }

        /// <summary>
        /// Gets the index of the faulty frame.
        /// </summary>
        public int FrameIndex {
            get { return frameIndex; }
        }
        /// <summary>
        /// Gets a message from the translation agency.
        /// </summary>
        public string Message {
            get { return message; }
        }
    }
}
