using System;

namespace AldaLio.Translation.Client {
    /// <summary>
    /// Holds data together with the time it stays valid.
    /// </summary>
    /// <typeparam name="TData">The type of the data.</typeparam>
    internal class LimitedValidity<TData> {
        private readonly TData data;
        private readonly TimeSpan validityTime;

        /// <summary>
        /// validityTime is stored unchecked. In the shown callers it comes from Cache-Control
        /// max-age or the default polling delay.
        /// </summary>
        public LimitedValidity (TData data, TimeSpan validityTime) {
            this.data = data;
            this.validityTime = validityTime;
        }

        /// <summary>
        /// Gets the data.
        /// </summary>
        public TData Data {
            get { return data; }
        }
        /// <summary>
        /// Gets the time the data stays valid.
        /// </summary>
        public TimeSpan ValidityTime {
            get { return validityTime; }
        }
    }
}
