/*
 * Document type that adds an error message and exception details to the inherited document data.
 */
namespace AldaLio.Connectors.Core.Services.Projects
{
    public class FailedDocument : Document
    {
        public string ErrorMessage { get; set; }
        public string ExceptionInfo { get; set; }
    }
}
