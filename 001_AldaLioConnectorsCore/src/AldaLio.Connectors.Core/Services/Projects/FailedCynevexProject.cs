/*
 * Project type that adds an error message to the inherited project data.
 */
namespace AldaLio.Connectors.Core.Services.Projects
{
    public class FailedCynevexProject : CynevexProject
    {
        public string ErrorMessage { get; set; }
    }
}
