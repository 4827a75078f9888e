/*
 * Converts a temporary project to a flat record and back. The metadata, items and exception info
 * are nested records with their own converters. The creation date is stored as an ISO 8601 string
 * and the status as its integer value.
 */
using System;
using System.Linq;
using AldaLio.Connectors.Core;
using AldaLio.Connectors.Core.Ids;
using AldaLio.Connectors.Core.Project;
using AldaLio.Connectors.EpiServer.Repository.Entities.CheckoutMetadata;
using AldaLio.Connectors.EpiServer.Repository.Entities.Projects;

namespace AldaLio.Connectors.EpiServer.Repository.Entities.TemporaryProjects
{
    public class TemporaryProjectDto
    {
        public Guid Id { get; set; }
        public CheckoutMetadataDto Metadata { get; set; }
        public TemporaryProjectItemDto[] Items { get; set; }
        public bool IsDemoMode { get; set; }
        public string CreationDate { get; set; }
        public int WordCount { get; set; }
        public int Status { get; set; }
        public string ErrorMessage { get; set; }
        public bool HasError { get; set; }
        public ExceptionInfoDto ExceptionInfo { get; set; }

        public static TemporaryProjectDto FromTemporaryProject(ITemporaryProject temporaryProject)
        {            
            return new TemporaryProjectDto
            {
                Id = temporaryProject.Id,
                Metadata = CheckoutMetadataDto.FromProjectMetadata(temporaryProject.Metadata),
                IsDemoMode = temporaryProject.DemoMode,
                ErrorMessage = temporaryProject.ErrorMessage,
                Items = temporaryProject.Items.Select(TemporaryProjectItemDto.FromTemporaryProjectItem).ToArray(),
                CreationDate = temporaryProject.Created.ToIso8601String(),
                HasError = temporaryProject.HasError,
                Status = (int)temporaryProject.Status,
                WordCount = temporaryProject.WordsNumber,
                ExceptionInfo = ExceptionInfoDto.FromExceptionInfo(temporaryProject.ExceptionInfo)
            };
        }

        /// <summary>
        /// Metadata, Items and CreationDate must be present, because each is used without a null
        /// check.
        /// </summary>
        public ITemporaryProject ToTemporaryProject()
        {
            return new TemporaryProject(
                Id,
                Metadata.ToProjectMetadata(),
                Items.Select(i => i.ToTemporaryProjectItem()).ToArray(),
                DateTimeOffset.Parse(CreationDate), 
                WordCount,
                IsDemoMode,
                ErrorMessage,
                ExceptionInfo?.ToExceptionInfo());
        }
    }
}
