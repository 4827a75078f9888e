/*
 * Uses reflection to sort the dynamic data store names into migratable and non-migratable groups,
 * based on which of the two marker attributes each StoreName constant carries. Each list is
 * rebuilt on every read by scanning the public static fields of StoreName. A new constant joins a
 * list only when it is given one of the attributes.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using EPiServer.Data;
using EPiServer.Data.Dynamic;
using Newtonsoft.Json;

namespace AldaLio.EpiServer.Translation.AddOn.Repository.Entities
{
    [AttributeUsage(AttributeTargets.Field, Inherited = false, AllowMultiple = false)]
    public sealed class MigratableAttribute : Attribute
    {
    }

    [AttributeUsage(AttributeTargets.Field, Inherited = false, AllowMultiple = false)]
    public sealed class NonMigratableAttribute : Attribute
    {
    }

    static class StoreName
    {
        /// <summary>
        /// Each store name is this prefix joined to the constant's own name, so Project becomes
        /// "AldaLio.Project".
        /// </summary>
        private const string Prefix = "AldaLio.";
        [Migratable]
        public const string Project = Prefix + nameof(Project);
        [Migratable]
        public const string ConnectorSettings = Prefix + nameof(ConnectorSettings);
        [NonMigratable]
        public const string ProjectMetadata = Prefix + nameof(ProjectMetadata);
        [NonMigratable]
        public const string TemporaryProject = Prefix + nameof(TemporaryProject);
        [NonMigratable]
        public const string Basket = Prefix + nameof(Basket);

        public static IEnumerable<string> NonMigratable => GetConstantsWithAttribute<NonMigratableAttribute>();

        /// <summary>
        /// GetRawConstantValue works only on const fields, so a marked public static field that is
        /// not const would make the enumeration throw when it is iterated.
        /// </summary>
        private static IEnumerable<string> GetConstantsWithAttribute<TAttribute>() where TAttribute : Attribute
        {
            return typeof(StoreName)
                .GetFields(BindingFlags.Static | BindingFlags.Public)
                .Where(f => f.GetCustomAttribute<TAttribute>() != null)
                .Select(f => (string)f.GetRawConstantValue());
        }

        public static IEnumerable<string> Migratable => GetConstantsWithAttribute<MigratableAttribute>();
    }
}
