/*
 * Declares the data store names, each made from a shared prefix plus the constant's own name, and
 * tags each constant as migratable or non-migratable. The listing properties use reflection over
 * the public static fields, so adding a public constant is enough for it to show up. Each
 * enumeration repeats the reflection.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using AldaLio.Connectors.EpiServer.Repository.Entities.Projects;
using AldaLio.Connectors.EpiServer.Repository.Entities.Settings;

namespace AldaLio.Connectors.EpiServer.Repository.Entities
{
    internal static class StoreName
    {
        /// <summary>
        /// Prefix has no access modifier and so is private. The public-field reflection below
        /// therefore leaves it out of All.
        /// </summary>
        const string Prefix = "AldaLio.";

        [Migratable]
        public const string Project = Prefix + nameof(Project);

        [Migratable]
        public const string ProjectFields = Prefix + nameof(ProjectFields);
        
        [Migratable]
        public const string ConnectorSettings = Prefix + nameof(ConnectorSettings);

        [NonMigratable]
        public const string CheckoutMetadata = Prefix + nameof(CheckoutMetadata);

        [NonMigratable]
        public const string TemporaryProject = Prefix + nameof(TemporaryProject);

        [NonMigratable]
        public const string Basket = Prefix + nameof(Basket);

        [NonMigratable]
        public const string ProjectJobs = Prefix + nameof(ProjectJobs);

        public static IEnumerable<string> NonMigratable => GetConstantsWithAttribute<NonMigratableAttribute>();

        private static IEnumerable<string> GetConstantsWithAttribute<TAttribute>() where TAttribute : Attribute
        {
            return GetAllPublicStaticFields()
                .Where(f => f.GetCustomAttribute<TAttribute>() != null)
                .Select(f => (string)f.GetRawConstantValue());
        }

        private static IEnumerable<FieldInfo> GetAllPublicStaticFields() => typeof(StoreName).GetFields(BindingFlags.Public | BindingFlags.Static);

        public static IEnumerable<string> Migratable => GetConstantsWithAttribute<MigratableAttribute>();

        /// <summary>
        /// Returns every public constant, whether it is tagged or not.
        /// </summary>
        public static IEnumerable<string> All => GetAllPublicStaticFields().Select(f => (string) f.GetRawConstantValue());
    }
}
