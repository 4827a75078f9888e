/*
 * Exposes the language list as a script-callable web method. The method writes the JSON built by
 * LanguagesService straight into the current HTTP response instead of returning a value.
 */
namespace AldaLio.Connectors.Core.Services.Languages {
    using System.Web.Script.Services;
    using System.Web.Services;

    [ScriptService]
    public class LanguagesWebService : SecureWebService {
        private readonly LanguagesService languageService;

        public LanguagesWebService(LanguagesService languageService) {
            this.languageService = languageService;
        }

        [WebMethod]
        [ScriptMethod(ResponseFormat = ResponseFormat.Json)]
        public void GetLanguages() {
            this.languageService
                .GetLanguages()
                .WriteTo(Context.Response);
        }
    }
}
