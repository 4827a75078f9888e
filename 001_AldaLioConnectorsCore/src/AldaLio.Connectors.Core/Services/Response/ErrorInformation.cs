/*
 * Message holder serialized as the body of error responses, such as the 412 from SettingsService.
 */
namespace AldaLio.Connectors.Core.Services.Response {
    public class ErrorInformation {
        public string ErrorMessage { get; }

        public ErrorInformation(string errorMessage) {
            this.ErrorMessage = errorMessage;
        }
    }
}
