/*
 * Declares feature switches and the folder used for HTML preview files.
 */
namespace AldaLio.Connectors.Core.Configuration
{
    public interface IFeatureToggles
    {
        bool IsSourceToSourceEnabled { get; }

        string HtmlPreviewDropFolder { get; }

        bool IsNewProjectsOverviewEnabled { get; }
    }
}
