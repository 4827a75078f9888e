/*
 * Holds the service url and key that CreateApiManager needs before it builds an ApiManager.
 */
namespace AldaLio.Connectors.Core.TranslationSettings
{
    public class ConnectionSettings
    {
        internal ConnectionSettings()
        {
        }

        public ConnectionSettings(string url, string key)
        {
            Key = key;
            Url = url;
        }

        public string Url { get; internal set; }

        public string Key { get; internal set; }

        /// <summary>
        /// Rejects only null or empty strings, so whitespace passes here, although CreateApiManager
        /// refuses a whitespace key or url.
        /// </summary>
        public virtual bool IsValid()
        {
            return !string.IsNullOrEmpty(Url) && !string.IsNullOrEmpty(Key);
        }
    }
}
