/*
 * Demo creation request; it adds the CMS target language names to the shared title and items.
 */
namespace AldaLio.Connectors.Core.Services.Projects {
    public class DemoProjectCreationRequest : BasicProjectCreationRequest {
        public string[] CmsTargetLanguages { get; set; }
    }
}
