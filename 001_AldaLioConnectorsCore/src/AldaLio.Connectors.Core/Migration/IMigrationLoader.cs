/*
 * Declares loading the available version migrations.
 */
using System.Collections.Generic;

namespace AldaLio.Connectors.Core.Migration
{
    public interface IMigrationLoader
    {
        IReadOnlyCollection<IVersionMigration> LoadMigrations();
    }
}
