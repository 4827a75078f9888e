/*
 * Declares an action run after re-import, receiving the affected translated items.
 */
namespace AldaLio.Connectors.Core.Project
{
    public interface IPostReimportAction
    {
        void RunPostReimport(IProject project, IAssignment assignment, params ITranslatedItem[] translatedItems);
    }
}
