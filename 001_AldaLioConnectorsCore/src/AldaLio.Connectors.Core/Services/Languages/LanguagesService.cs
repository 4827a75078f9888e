/*
 * Builds the languages response. It fetches the cultures from the API manager and the CMS
 * languages from the repository, turns each CMS language into a CmsLanguage with its name and
 * display name, and wraps both lists in an OkResponse. Any failure is logged and rethrown, so
 * callers get the exception rather than an error response.
 */
namespace AldaLio.Connectors.Core.Services.Languages {
    using System;
    using System.Linq;
    using Api;
    using Repository;
    using Response;
    using Settings;

    public class LanguagesService {
        private readonly IApiManager apiManager;
        private readonly ILanguageRepository languageRepository;

        public LanguagesService(IApiManager apiManager, ILanguageRepository languageRepository) {
            this.apiManager = apiManager;
            this.languageRepository = languageRepository;
        }

        public IResponse GetLanguages() {
            try {
                var lwLanguages = this.apiManager.GetAldaLioCultures();
                var cmsLanguages = this.languageRepository.GetCmsLanguages().Select(
                    cmsLang => new CmsLanguage { Language = cmsLang.Name, DisplayName = cmsLang.DisplayName });
                return new OkResponse(new LanguagesGetResponse(lwLanguages, cmsLanguages));
            } catch (Exception e) {
                ConnectorContext.Log.Error("Error while getting languages.", e);
                throw;
            }
        }
    }
}
