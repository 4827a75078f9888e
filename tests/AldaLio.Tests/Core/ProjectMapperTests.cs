/*
 * Checks how ProjectMapper sorts platform projects and temporary checkout projects into
 * in-progress and completed lists. It also checks the status strings the mapper gives projects,
 * assignments and documents. NewProject builds a project with one assignment per status passed,
 * each holding one translated item in that status. NewTemporaryProject builds a checkout project
 * with one valid item and an optional error.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using AldaLio.Connectors.Core;
using AldaLio.Connectors.Core.Basket;
using AldaLio.Connectors.Core.Ids;
using AldaLio.Connectors.Core.Project;
using AldaLio.Connectors.Core.Services.Projects;
using Xunit;
using Assignment = AldaLio.Connectors.Core.Project.Assignment;
using Project = AldaLio.Connectors.Core.Project.Project;

namespace AldaLio.Tests.Core
{
    public class ProjectMapperTests
    {
        private static readonly FakeCms Cms = new FakeCms();
        private static readonly ProjectMapper Mapper = new ProjectMapper(new AssignmentMapper(Cms, new DocumentMapper(Cms)));
        /// <summary>
        /// A fixed instant rather than the clock, so creation dates and deadlines are the same on
        /// every run.
        /// </summary>
        private static readonly DateTimeOffset Today = new DateTimeOffset(2026, 5, 4, 12, 0, 0, TimeSpan.Zero);

        /// <summary>
        /// Assignment and item ids count up from 1 in the order the statuses are given.
        /// </summary>
        private static Project NewProject(string title, int daysAgo, params TranslatedItemStatus[] statuses) =>
            new Project(Guid.NewGuid(), 40 + daysAgo, statuses.Select((status, i) => (IAssignment)new Assignment(i + 1,
                    new List<ITranslatedItem> { new TranslatedItem(i + 1, new StringId("item" + i), 1) { Status = status } }, FakeCms.English, FakeCms.English)).ToList(),
                Today.AddDays(-daysAgo), 100, false, new Uri("http://platform.local/p/" + title), title, "", Today.AddDays(7), 1, 2, 3, 4, Cms.Editor);

        private static TemporaryProject NewTemporaryProject(string title, string error)
        {
            var metadata = new CheckoutMetadata(Cms.Editor) { Title = title, TargetLanguages = { FakeCms.English } };
            // A null error makes the project one still under creation; a non-null error marks it
            // as failed and carries the message.
            return new TemporaryProject(Guid.NewGuid(), metadata, new List<ITemporaryProjectItem> { new TemporaryProjectItem(FakeCms.ValidItem("1", 10)) }, Today, 10, false, error, null);
        }

        /// <summary>
        /// Carries a message and a trace; only the message is expected on the mapped
        /// FailedDocument.
        /// </summary>
        private static readonly TranslatedItemStatus Failure = TranslatedItemStatus.Exception("Import failed", "trace");

        [Fact]
        public void ProjectListsAreSplitAndLabelledByStatus()
        {
            var projects = new[]
            {
                NewProject("Running", 1, TranslatedItemStatus.Translating),
                NewProject("Running with errors", 2, TranslatedItemStatus.Translating, Failure),
                NewProject("Done", 3, TranslatedItemStatus.Imported, TranslatedItemStatus.ReImported),
                NewProject("Cancelled", 4, TranslatedItemStatus.TranslationCancelled),
                NewProject("Broken", 5, TranslatedItemStatus.Imported, Failure)
            };

            var inProgress = Mapper.MapProjectsInProgress(new[] { NewTemporaryProject("Draft", null), NewTemporaryProject("Failed draft", "Key rejected") }, projects).ToList();
            var completed = Mapper.MapCompletedProjects(projects).ToList();

            // Temporary projects come before running ones. A running project with one failing item
            // still counts as in progress, but it is mapped as a FailedCynevexProject with a
            // generic message.
            Assert.Equal(new[] { "Draft:underCreation", "Failed draft:error", "Running:inProgress", "Running with errors:inProgress" }, inProgress.Select(p => p.Name + ":" + p.Status));
            Assert.Equal("Key rejected", ((FailedProject)inProgress[1]).ErrorMessage);
            Assert.IsNotType<FailedCynevexProject>(inProgress[2]);
            Assert.Equal("The item cannot be completed with errors.", ((FailedCynevexProject)inProgress[3]).ErrorMessage);
            // Imported plus ReImported counts as success. The cancelled and the broken project are
            // both mapped as FailedCynevexProject, even though their statuses differ.
            Assert.Equal(new[] { "Done:success", "Cancelled:cancelled", "Broken:error" }, completed.Select(p => p.Name + ":" + p.Status));
            Assert.IsNotType<FailedCynevexProject>(completed[0]);
            Assert.IsType<FailedCynevexProject>(completed[1]);
            Assert.IsType<FailedCynevexProject>(completed[2]);
        }

        [Fact]
        public void AssignmentsAndDocumentsCarryTheirOwnStatuses()
        {
            var project = Mapper.MapProject(NewProject("Mixed", 1, TranslatedItemStatus.Translating, TranslatedItemStatus.Imported, TranslatedItemStatus.TranslationCancelled, Failure));

            // One assignment per item status: translating gives inProgress, imported gives
            // finished, cancelled gives cancelled and an exception gives error.
            Assert.Equal(new[] { "inProgress", "finished", "cancelled", "error" }, project.Assignments.Select(a => a.Status));
            Assert.Equal(new[] { "translating", "imported", "cancelled", "error" }, project.Assignments.Select(a => a.Documents.Single().Status));
            Assert.Equal("Import failed", ((FailedDocument)project.Assignments[3].Documents.Single()).ErrorMessage);
            // The single assignment of a temporary project is notStarted without an error and
            // failed with one.
            Assert.Equal("notStarted", Mapper.MapProject(NewTemporaryProject("Draft", null)).Assignments.Single().Status);
            Assert.Equal("failed", Mapper.MapProject(NewTemporaryProject("Failed draft", "Key rejected")).Assignments.Single().Status);
        }
    }
}
