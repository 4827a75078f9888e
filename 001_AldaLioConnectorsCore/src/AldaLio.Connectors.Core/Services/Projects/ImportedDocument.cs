/*
 * Document type that adds target path and target URL strings to the inherited document data.
 */
namespace AldaLio.Connectors.Core.Services.Projects
{
    public class ImportedDocument : Document
    {
        public string TargetPath { get; set; }
        public string TargetUrl { get; set; }
    }
}
