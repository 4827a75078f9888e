namespace AldaLio.Connectors.Core.Repository
{
    /// <summary>
    /// Represents in-memory storage of TItem objects by string keys.
    /// </summary>
    public interface ICache<TItem>
    {
        /// <summary>
        /// Where the metadata repository uses it, keys are owner logins.
        /// </summary>
        TItem Get(string key);

        void Store(string key, TItem item);

        void Remove(string key);
    }
}
