/*
 * An error status for a translated item that carries a user-facing message and separate exception
 * details. The constructor resolves the message: a blank message becomes the general error text.
 * Otherwise the message is tried as a resource key and the resource text is used if found; a
 * message with no matching resource is kept verbatim.
 */
using AldaLio.Connectors.Core.ErrorMessages;

namespace AldaLio.Connectors.Core.Project
{
    public class ExceptionTranslatedItemStatus : TranslatedItemStatus
    {
        public const string Name = "Exception";
        internal const int IdValue = 6;

        public override bool IsError => true;

        public string ErrorMessage { get; }

        public string ExceptionInfo { get; }

        public ExceptionTranslatedItemStatus(string errorMessage, string exceptionInfo) : base(Name, IdValue)
        {
            ExceptionInfo = exceptionInfo;

            if (string.IsNullOrWhiteSpace(errorMessage))
            {
                ErrorMessage = ErrorMessages.ErrorMessages.generalError;
            }
            else
            {
                var errorMessageCandidate = GetErrorMessageIfMessageIsKey(errorMessage);
                ErrorMessage = string.IsNullOrEmpty(errorMessageCandidate) ? errorMessage : errorMessageCandidate;
            }
        }

        private static string GetErrorMessageIfMessageIsKey(string errorMessage) =>
            ErrorMessages.ErrorMessages.ResourceManager.GetString(errorMessage);
    }
}
