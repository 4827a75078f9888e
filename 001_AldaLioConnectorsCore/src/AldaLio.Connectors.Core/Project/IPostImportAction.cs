/*
 * Declares an action run after a project assignment is imported.
 */
namespace AldaLio.Connectors.Core.Project
{
    public interface IPostImportAction
    {
        void RunPostImport(IProject project, IAssignment assignment);
    }
}
