/*
 * Version filter that delegates to BetweenStorageAndConnectorVersion after replacing the major
 * part of all three versions with 0, so only minor, build and revision take part in the decision.
 */
using System;
using AldaLio.Connectors.Core.Migration;

namespace AldaLio.Connectors.EpiServer.Initialization.Migration
{
    internal class IgnoreMajorVersionNumber : BetweenStorageAndConnectorVersion
    {
        public override bool ShouldRunVersionMigration(
            Version migrationVersion, Version storageVersion, Version connectorVersion)
        {
            return base.ShouldRunVersionMigration(
                StripMajorNumber(migrationVersion), 
                StripMajorNumber(storageVersion), 
                StripMajorNumber(connectorVersion));
        }

        private static Version StripMajorNumber(Version v)
        {
            return new Version(0, v.Minor, ZeroIfUnspecified(v.Build), ZeroIfUnspecified(v.Revision));
        }

        private static int ZeroIfUnspecified(int number)
        {
            return Math.Max(0, number);
        }
    }
}
