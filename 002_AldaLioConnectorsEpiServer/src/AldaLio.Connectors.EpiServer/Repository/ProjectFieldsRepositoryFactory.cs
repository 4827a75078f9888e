/*
 * Returns a new EpiProjectFieldsRepository as the project fields repository on every Create call.
 */
using AldaLio.Connectors.Core.Repository;

namespace AldaLio.Connectors.EpiServer.Repository
{
    internal static class ProjectFieldsRepositoryFactory
    {
        public static IProjectFieldsRepository Create()
        {
            return new EpiProjectFieldsRepository();
        }
    }
}
