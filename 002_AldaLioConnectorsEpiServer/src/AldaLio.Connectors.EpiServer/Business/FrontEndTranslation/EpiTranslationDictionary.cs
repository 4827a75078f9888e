using System;
using EPiServer.Framework.Localization;

namespace AldaLio.Connectors.EpiServer.Business.FrontEndTranslation
{
    public class EpiTranslationDictionary : ITranslationDictionary
    {
        public string Lookup(TranslationDictionaryDomain dictionaryDomain, string key)
        {
            switch (dictionaryDomain)
            {
                case TranslationDictionaryDomain.ShowTransaction:
                    return GetTranslationString("/localization/LWEPIServerConnector/modalWindows/showTransaction/", key);
                case TranslationDictionaryDomain.ScheduledJobs:
                    return GetTranslationString("/localization/LWEPIServerConnector/scheduledJobs/", key);
                default:
                    throw new NotImplementedException(
                        $"Translation dictionary domain \"'{dictionaryDomain}'\" has not been implemented.");
            }
        }

        private static string GetTranslationString(string xmlPath, string key)
        {
            return LocalizationService.Current.GetString(xmlPath + key);
        }
    }
}
