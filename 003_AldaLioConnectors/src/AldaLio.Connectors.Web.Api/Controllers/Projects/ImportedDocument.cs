/*
 * Extends Document with the target path and the target URL as strings.
 */
namespace AldaLio.Connectors.Web.Api.Controllers.Projects
{
    public class ImportedDocument : Document
    {
        public string TargetPath { get; set; }
        public string TargetUrl { get; set; }
    }
}
