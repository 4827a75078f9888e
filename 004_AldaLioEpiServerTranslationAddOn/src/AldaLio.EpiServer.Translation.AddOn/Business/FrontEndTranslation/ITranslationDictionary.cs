namespace AldaLio.EpiServer.Translation.AddOn.Business.FrontEndTranslation
{
    /// <summary>
    /// TranslationDictionaryDeliverer interface.
    /// </summary>
    public interface ITranslationDictionary
    {
        /// <summary>
        /// Lookup the translated string for the given key.
        /// </summary>
        /// <param name="dictionaryDomain">
        /// The dictionary domain to lookup duplicates in.
        /// </param>
        /// <param name="key">
        /// The key.
        /// </param>
        /// <returns>
        /// The translated string if the dictionary has something mapped to the key - otherwise null.
        /// </returns>
        string Lookup(TranslationDictionaryDomain dictionaryDomain, string key);
    }

    /// <summary>
    /// This enum serves as a domain for the translation dictionaries. A new domain should be defined for each gui area having a distinct translation file.
    /// </summary>
    public enum TranslationDictionaryDomain
    {
        /// <summary>
        /// The common.
        /// </summary>
        Common,

        /// <summary>
        /// The show basket.
        /// </summary>
        ShowBasket,

        /// <summary>
        /// The show transaction.
        /// </summary>
        ShowTransaction,

        /// <summary>
        /// The show projects.
        /// </summary>
        ShowProjects,

        /// <summary>
        /// The admin overview.
        /// </summary>
        Admin,

        /// <summary>
        /// The scheduled jobs.
        /// </summary>
        ScheduledJobs,

        /// <summary>
        /// The status.
        /// </summary>
        Status,

        /// <summary>
        /// The support.
        /// </summary>
        Support
    }
}
