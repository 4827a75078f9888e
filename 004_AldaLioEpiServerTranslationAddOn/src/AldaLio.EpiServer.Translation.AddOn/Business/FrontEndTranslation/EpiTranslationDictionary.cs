namespace AldaLio.EpiServer.Translation.AddOn.Business.FrontEndTranslation
{
    using System;

    /// <summary>
    /// This class serves as an entry point for retrieving localization translations. A new domain should be added to the enum defined in
    /// <see cref="TranslationDictionaryDomain"/>
    /// </summary>
    public class EpiTranslationDictionary : ITranslationDictionary
    {
        /// <summary>
        /// The lookup.
        /// </summary>
        /// <param name="dictionaryDomain">
        /// The dictionary domain to lookup duplicates in.
        /// </param>
        /// <param name="key">
        /// The key.
        /// </param>
        /// <returns>
        /// The translated string.
        /// </returns>
        public string Lookup(TranslationDictionaryDomain dictionaryDomain, string key)
        {
            switch (dictionaryDomain)
            {
                case TranslationDictionaryDomain.Common:
                    return GetTranslationString("/localization/LWEPIServerConnector/common/", key);
                case TranslationDictionaryDomain.ShowTransaction:
                    return GetTranslationString("/localization/LWEPIServerConnector/modalWindows/showTransaction/", key);
                case TranslationDictionaryDomain.ShowBasket:
                    return GetTranslationString("/localization/LWEPIServerConnector/modalWindows/showBasket/", key);
                case TranslationDictionaryDomain.Admin:
                    return GetTranslationString("/localization/LWEPIServerConnector/pages/admin/", key);
                case TranslationDictionaryDomain.ScheduledJobs:
                    return GetTranslationString("/localization/LWEPIServerConnector/scheduledJobs/", key);
                case TranslationDictionaryDomain.ShowProjects:
                    return GetTranslationString("/localization/LWEPIServerConnector/modalWindows/showProjects/", key);
                case TranslationDictionaryDomain.Support:
                    return GetTranslationString("/localization/LWEPIServerConnector/modalWindows/support/", key);
                case TranslationDictionaryDomain.Status:
                    return GetTranslationString("/localization/LWEPIServerConnector/status/", key);
                default:
                    throw new NotImplementedException(string.Format("Translation dictionary domain \"'{0}'\" has not been implemented.", dictionaryDomain));
            }
        }
        private static string GetTranslationString(string xmlPath, string key)
        {
            return EPiServer.Framework.Localization.LocalizationService.Current.GetString(xmlPath + key);
        }
    }
}
