/*
 * Project type that adds an error message and exception details to the inherited project data.
 */
namespace AldaLio.Connectors.Core.Services.Projects
{
    public class FailedProject : Project
    {
        public string ErrorMessage { get; set; }
        public string ExceptionInfo { get; set; }
    }
}
