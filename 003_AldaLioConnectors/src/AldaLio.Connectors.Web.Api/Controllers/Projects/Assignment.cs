/*
 * Response shape for one assignment: the display names of its language pair, a status string and
 * its documents.
 */
namespace AldaLio.Connectors.Web.Api.Controllers.Projects
{
    public class Assignment
    {
        public string SourceLanguageDisplayName { get; set; }

        public string TargetLanguageDisplayName { get; set; }

        public string Status { get; set; }

        public Document[] Documents { get; set; }
    }
}
