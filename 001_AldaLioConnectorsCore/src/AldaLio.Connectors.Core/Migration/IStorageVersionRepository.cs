/*
 * Declares reading and updating the stored data version.
 */
using System;

namespace AldaLio.Connectors.Core.Migration
{
    public interface IStorageVersionRepository
    {
        Version GetStorageVersion();
        void UpdateStorageVersion(Version newVersion);
    }
}
