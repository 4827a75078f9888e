/*
 * Declares creating a new HtmlPreviewGenerator.
 */
namespace AldaLio.Connectors.Core.HtmlPreview
{
    public interface IHtmlPreviewGeneratorFactory
    {
        HtmlPreviewGenerator Create();
    }
}
