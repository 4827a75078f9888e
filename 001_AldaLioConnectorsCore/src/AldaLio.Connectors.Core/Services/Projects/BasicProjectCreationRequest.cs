/*
 * Fields shared by every project creation request type: a title and the item identifiers.
 */
namespace AldaLio.Connectors.Core.Services.Projects {
    public abstract class BasicProjectCreationRequest {
        public string Title { get; set; }

        public string[] Items { get; set; }
    }
}
