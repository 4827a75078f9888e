/*
 * Contract that takes the project fields as a string and returns a migrated string.
 */
namespace AldaLio.Connectors.EpiServer.Initialization.Migration
{
    public interface IProjectFieldsMigration
    {
        string Perform(string projectFields);
    }
}
