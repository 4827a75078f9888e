/*
 * Resolves front-end translation strings by mapping each dictionary domain to a fixed localization
 * path prefix. It then asks the platform's current LocalizationService for that prefix joined with
 * the caller's key. A domain with no case here throws instead of falling back to any default text.
 */
using System;
using EPiServer.Framework.Localization;

namespace AldaLio.Connectors.EpiServer.Business.FrontEndTranslation
{
    public class EpiTranslationDictionary : ITranslationDictionary
    {
        /// <summary>
        /// The key is appended straight after the prefix, so it should not start with a slash; for
        /// example, Common with key "save" looks up
        /// "/localization/LWEPIServerConnector/common/save". A new TranslationDictionaryDomain
        /// value needs its own case here, or every lookup for it throws NotImplementedException.
        /// </summary>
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
                    throw new NotImplementedException(
                        $"Translation dictionary domain \"'{dictionaryDomain}'\" has not been implemented.");
            }
        }

        /// <summary>
        /// The path is plain concatenation with no separator added, which works because every
        /// prefix passed in ends with a slash. The result is whatever
        /// LocalizationService.Current.GetString returns for that path.
        /// </summary>
        private static string GetTranslationString(string xmlPath, string key)
        {
            return LocalizationService.Current.GetString(xmlPath + key);
        }
    }
}
