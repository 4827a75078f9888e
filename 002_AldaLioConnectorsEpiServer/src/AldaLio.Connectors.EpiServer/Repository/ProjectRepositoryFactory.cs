/*
 * Returns a new EpiProjectRepository as the project repository on every Create call.
 */
using AldaLio.Connectors.Core.Repository;

namespace AldaLio.Connectors.EpiServer.Repository
{
    internal static class ProjectRepositoryFactory
    {
        public static IProjectRepository Create()
        {
            return new EpiProjectRepository();
        }
    }
}
