namespace AldaLio.Connectors.EpiServer.Business.FrontEndTranslation
{
    public enum TranslationDictionaryDomain
    {
        ShowTransaction,
        ScheduledJobs
    }

    public interface ITranslationDictionary
    {
        string Lookup(TranslationDictionaryDomain dictionaryDomain, string key);
    }
}
