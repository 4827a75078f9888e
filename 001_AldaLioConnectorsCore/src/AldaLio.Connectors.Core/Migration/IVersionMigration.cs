/*
 * Declares a migration with its target version; Run returns a string.
 */
using System;

namespace AldaLio.Connectors.Core.Migration
{
    public interface IVersionMigration
    {
        Version TargetVersion { get; }
        string Run();
    }
}
