/*
 * Groups front-end translation keys into domains and defines looking up a text by its domain and
 * key.
 */
namespace AldaLio.Connectors.EpiServer.Business.FrontEndTranslation
{
    public enum TranslationDictionaryDomain
    {
        Common,
        ShowBasket,
        ShowTransaction,
        ShowProjects,
        Admin,
        ScheduledJobs,
        Status,
        Support
    }

    public interface ITranslationDictionary
    {
        string Lookup(TranslationDictionaryDomain dictionaryDomain, string key);
    }
}
