/*
 * Converts a TemporaryProject to and from a flat, serializable shape and back again.
 * FromTemporaryProject converts the metadata and each basket item through their own DTO factories,
 * turns the creation time into a string and the status enum into an int. ToTemporaryProject
 * reverses these conversions to rebuild the domain object.
 */
using System;
using System.Linq;
using AldaLio.Connectors.Core;
using AldaLio.Connectors.Core.Basket;
using AldaLio.Connectors.Core.Project;
using AldaLio.EpiServer.Translation.AddOn.Repository.Entities.Basket;
using AldaLio.EpiServer.Translation.AddOn.Repository.Entities.ProjectMetadata;
using Newtonsoft.Json;

namespace AldaLio.EpiServer.Translation.AddOn.Repository.Entities.TemporaryProjects
{
    public class TemporaryProjectDto
    {
        public Guid Id { get; set; }
        public ProjectMetadataDto Metadata { get; set; }
        public BasketItemDto[] BasketItems { get; set; }
        public bool IsDemoMode { get; set; }
        /// <summary>
        /// Stored as an ISO 8601 string: ToIso8601String writes it and ParseAsIso8601Timestamp
        /// reads it back, so it has to stay in that format.
        /// </summary>
        public string CreationDate { get; set; }
        public int WordCount { get; set; }
        /// <summary>
        /// Holds the project status enum as its integer value, cast in FromTemporaryProject.
        /// </summary>
        public int Status { get; set; }
        public string ErrorMessage { get; set; }
        public bool HasError { get; set; }

        public static TemporaryProjectDto FromTemporaryProject(TemporaryProject temporaryProject)
        {
            return new TemporaryProjectDto
            {
                Id = temporaryProject.Id,
                Metadata = ProjectMetadataDto.FromProjectMetadata(temporaryProject.Metadata),
                IsDemoMode = temporaryProject.DemoMode,
                ErrorMessage = temporaryProject.ErrorMessage,
                BasketItems = temporaryProject.Items.Select(BasketItemDto.FromBasketItem).ToArray(),
                CreationDate = temporaryProject.Created.ToIso8601String(),
                HasError = temporaryProject.HasError,
                Status = (int) temporaryProject.Status,
                WordCount = temporaryProject.WordsNumber
            };
        }

        public TemporaryProject ToTemporaryProject()
        {
            // Metadata and BasketItems have to be set first, because Select throws on a null
            // array. Each item is rebuilt through ToValidBasketItem, and the constructor's last
            // argument is always null.
            return new TemporaryProject(Id, Metadata.ToProjectMetadata(), BasketItems.Select(i => i.ToValidBasketItem()).ToList(), CreationDate.ParseAsIso8601Timestamp(), WordCount, IsDemoMode, ErrorMessage, null);
        }
    }
}
