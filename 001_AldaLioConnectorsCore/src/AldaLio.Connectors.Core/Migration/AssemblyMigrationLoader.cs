/*
 * Finds every concrete class in the given assembly that implements IVersionMigration and creates
 * one instance of each through its parameterless constructor. The result is in reflection order,
 * unfiltered by version, and ordering is left to the caller.
 */
namespace AldaLio.Connectors.Core.Migration
{
    using System;
    using System.Collections.Generic;
    using System.Linq;
    using System.Reflection;

    public class AssemblyMigrationLoader : IMigrationLoader
    {
        private readonly Assembly migrationsAssembly;

        public AssemblyMigrationLoader(Assembly migrationsAssembly)
        {
            this.migrationsAssembly = migrationsAssembly;
        }

        public IReadOnlyCollection<IVersionMigration> LoadMigrations()
        {
            // A matching class without a public parameterless constructor makes
            // Activator.CreateInstance throw, so the whole load fails.
            return migrationsAssembly
                .GetTypes()
                .Where(t => typeof(IVersionMigration).IsAssignableFrom(t) && !t.IsAbstract && !t.IsInterface)
                .Select(migrationClass => (IVersionMigration)Activator.CreateInstance(migrationClass))
                .ToList();
        }
    }
}
