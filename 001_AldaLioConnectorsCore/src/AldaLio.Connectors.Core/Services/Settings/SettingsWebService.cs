/*
 * Abstract base for the settings web endpoints. Each method passes the call to SettingsService and
 * writes the returned response into the current HTTP response. SaveSettings instead takes the raw
 * request string, lets the subclass deserialize it, saves the result and writes no body.
 * Subclasses supply only DeserializeSettings.
 */
namespace AldaLio.Connectors.Core.Services.Settings {
    using System.Web.Script.Services;
    using System.Web.Services;

    [ScriptService]
    public abstract class SettingsWebService : SecureWebService {
        private readonly SettingsService settingsService;

        protected SettingsWebService(SettingsService settingsService) {
            this.settingsService = settingsService;
        }

        [WebMethod]
        [ScriptMethod(ResponseFormat = ResponseFormat.Json)]
        public void GetAllSettings() {
            this.settingsService
                .GetAllSettings()
                .WriteTo(Context.Response);
        }

        [WebMethod]
        [ScriptMethod]
        public void SaveSettings(string request) {
            var settings = this.DeserializeSettings(request);
            this.settingsService.SaveSettings(settings);
        }

        [WebMethod]
        [ScriptMethod(ResponseFormat = ResponseFormat.Json)]
        public void GetProjectStepSettings() {
            this.settingsService.GetProjectStepSettings().WriteTo(Context.Response);
        }

        [WebMethod]
        [ScriptMethod(ResponseFormat = ResponseFormat.Json)]
        public void GetLanguageStepSettings()
        {
            this.settingsService.GetLanguageStepSettings().WriteTo(Context.Response);
        }

        [WebMethod]
        [ScriptMethod(ResponseFormat = ResponseFormat.Json)]
        public void CheckConnectorConfiguration(string language) {
            // Writes either an OkResponse or a 412, depending on whether a mapping for the
            // language exists.
            this.settingsService.CheckConnectorConfiguration(language).WriteTo(Context.Response);
        }

        /// <summary>
        /// Each concrete service implements this to turn the raw request string into a SettingsDto.
        /// </summary>
        protected abstract SettingsDto DeserializeSettings(string request);
    }
}
