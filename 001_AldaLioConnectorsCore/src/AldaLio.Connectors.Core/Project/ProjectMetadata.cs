/*
 * Holds one user's project settings. GetOrCreate loads them for the current user or starts empty
 * ones, Save persists them, and Clear deletes them by owner. Each operation asks the factory for a
 * new repository.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using AldaLio.Connectors.Core.Repository;

namespace AldaLio.Connectors.Core.Project
{
    public sealed class ProjectMetadata : IProjectMetadata
    {
        public ProjectMetadata(User owner)
        {
            Owner = owner;
        }

        public string Title { get; set; }

        public string Briefing { get; set; }

        public string PurchaseOrderNumber { get; set; }

        public DateTimeOffset Deadline { get; set; }

        public int? AccountId { get; set; }

        public int? TerminologyId { get; set; }

        public int? ProductId { get; set; }

        public int? WorkAreaId { get; set; }

        public List<CultureInfo> TargetLanguages { get; set; }

        public User Owner { get; private set; }

        public static ProjectMetadata GetOrCreate(IUserManager userManager, IProjectMetadataRepositoryFactory metadataRepositoryFactory)
        {
            var user = userManager.GetCurrentUser();
            // The repository must return a ProjectMetadata or null, because the cast throws for
            // any other implementation; when nothing is stored, a new empty instance owned by the
            // current user is returned.
            var metadata = (ProjectMetadata)metadataRepositoryFactory.CreateRepository().GetMetadata(user) ?? new ProjectMetadata(user);

            // If loaded metadata has an owner without a full name, the current user is set as
            // owner in memory only; nothing is saved here.
            if (string.IsNullOrEmpty(metadata.Owner.FullName))
            {
                metadata.Owner = user;
            }

            return metadata;
        }

        public void Save(IProjectMetadataRepositoryFactory metadataRepositoryFactory)
        {
            metadataRepositoryFactory.CreateRepository().SaveMetadata(this);
        }

        public static void Clear(User owner, IProjectMetadataRepositoryFactory metadataRepositoryFactory)
        {
            metadataRepositoryFactory.CreateRepository().DeleteMetadata(owner);
        }

        /// <summary>
        /// The clone shares the same Owner and TargetLanguages list instead of copying them, so
        /// changing that list through either instance shows in both.
        /// </summary>
        public IProjectMetadata Clone()
        {
            return new ProjectMetadata(Owner)
            {
                AccountId = AccountId,
                Briefing = Briefing,
                Deadline = Deadline,
                ProductId = ProductId,
                PurchaseOrderNumber = PurchaseOrderNumber,
                TargetLanguages = TargetLanguages,
                TerminologyId = TerminologyId,
                Title = Title,
                WorkAreaId = WorkAreaId
            };
        }
    }
}
