/*
 * Creates all the translation trees at once and returns them as an array.
 */
namespace AldaLio.Connectors.Core.Services.TranslationTree
{
    public interface ITranslationTreesFactory
    {
        ITranslationTree[] Create();
    }
}
