/*
 * Supplies the core assignment-factory abstraction with an instance that produces
 * Episerver-specific assignments.
 */
using AldaLio.Connectors.Core.Project;

namespace AldaLio.Connectors.EpiServer
{
    public static class AssignmentFactoryFactory
    {
        public static IAssignmentFactory Create()
        {
            return new EpiAssignmentFactory();
        }
    }
}
