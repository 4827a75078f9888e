/*
 * Tags a StoreName constant so StoreName.Migratable includes it.
 */
using System;

namespace AldaLio.Connectors.EpiServer.Repository.Entities
{
    [AttributeUsage(AttributeTargets.Field, Inherited = false, AllowMultiple = false)]
    public sealed class MigratableAttribute : Attribute { }
}
