/*
 * Project response that adds an error key for a failed project.
 */
namespace AldaLio.Connectors.Web.Api.Controllers.Projects
{
    public class FailedProject : Project
    {
        public string ErrorKey { get; set; }
    }
}
