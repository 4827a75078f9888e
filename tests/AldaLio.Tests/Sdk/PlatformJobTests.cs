/*
 * Runs the translation SDK's public static calls (Document, Project, Statistics and the reference
 * lists) against one platform replacement process that every test in the class shares through the
 * Platform fixture. The fixture points the SDK's static Settings at that process once, so a test
 * that changes Settings must put it back before it ends. Tests drive assignments from outside
 * through platform.CallAsync on the standin routes, then wait through the SDK. CreateProjectAsync
 * uploads and validates a one-frame document and creates a project from it with the given target
 * languages.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Threading.Tasks;
using AldaLio.Tests.Support;
using AldaLio.Translation.Client;
using Newtonsoft.Json.Linq;
using Xunit;

namespace AldaLio.Tests.Sdk
{
    // The SDK's jobs through its public calls against the platform replacement; assignments end only when a test says so.
    public class PlatformJobTests : IClassFixture<PlatformJobTests.Platform>
    {
        /// <summary>
        /// xunit builds this fixture once for the class and hands the same instance to every test's
        /// constructor.
        /// </summary>
        public class Platform : PlatformProcess
        {
            /// <summary>
            /// A finishAfter of 0 means assignments never finish by timer, so WaitForFinishAsync
            /// returns only after a test posts to a finish or cancel route.
            /// </summary>
            public Platform() : base("sdk-key", 0)
            {
                // Settings is static: these values hold for every test in the class that runs
                // after the fixture is built.
                Settings.ServicesUrl = Uri;
                Settings.PrivateKey = Key;
            }
        }

        private static readonly CultureInfo English = new CultureInfo("en-US");
        private readonly Platform platform;

        public PlatformJobTests(Platform platform)
        {
            this.platform = platform;
        }

        [Fact]
        public async Task UploadedDocumentsAreValidatedWithTheirFrameErrors()
        {
            // The empty middle frame is allowed; validation still succeeds for this document.
            ValidatedDocument valid = await (await Document.UploadAsync(new[] { "Hello", "", "World" }, English)).ValidateAsync();
            ValidatedDocument invalid = await (await Document.UploadAsync(new[] { "Hello", "", "Wor\u0007ld" }, English)).ValidateAsync();

            Assert.Equal(DocumentValidationStatus.Succeeded, valid.Status);
            Assert.Equal(DocumentValidationStatus.Failed, invalid.Status);
            DocumentValidationError error = Assert.Single(invalid.Errors);
            // FrameIndex is zero-based: "Hello" is 0, "" is 1, and the frame with the control
            // character is 2.
            Assert.Equal(2, error.FrameIndex);
            Assert.Equal("The frame contains a control character.", error.Message);
        }

        [Fact]
        public async Task ProjectHasAnAssignmentPerLanguageThatDeliversTranslatedFrames()
        {
            Project project = await CreateProjectAsync("de-DE", "fr-FR");
            // Every assignment must be finished here; with finishAfter 0, WaitForFinishAsync would
            // not return otherwise.
            foreach (Assignment assignment in project.Assignments)
                await platform.CallAsync("POST", $"standin/assignments/{assignment.Id}/finish");

            await project.WaitForFinishAsync();

            Assert.Equal(ProjectStatus.Finished, project.Status);
            // Assignments come back in the order the languages were passed to CreateAsync.
            Assert.Equal(new[] { "de-DE", "fr-FR" }, project.Assignments.Select(a => a.TargetLanguage.Name));
            // CreateProjectAsync takes Product and WorkArea at index 1, which the reference-list
            // test shows are "Translation and review" and "Marketing".
            Assert.Equal("Translation and review", project.Assignments[0].Product.Name);
            Assert.Equal("Marketing", project.Assignments[0].WorkArea.Name);
            IReadOnlyList<Frame> frames = await project.Assignments[1].Documents[0].DeliveredDocument.GetFramesAsync();
            // The replacement delivers each frame as "[target language] " plus the source text and
            // keeps the frame's metadata.
            Assert.Equal("[fr-FR] Hello", frames[0].Text);
            Assert.Equal("a", frames[0].Metadata["FrameId"]);
        }

        [Fact]
        public async Task ProjectIsFoundByItsCorrelationId()
        {
            Project project = await CreateProjectAsync("de-DE");
            await platform.CallAsync("POST", $"standin/assignments/{project.Assignments[0].Id}/finish");
            await project.WaitForFinishAsync();

            // The correlation id is the new GUID string that CreateProjectAsync passed to
            // Project.CreateAsync.
            Project found = await Project.FindAsync(project.CorrelationId);

            Assert.Equal(project.Id, found.Id);
            // The project's Url is the platform address plus "projects/" and the correlation id.
            Assert.Equal(new Uri(platform.Uri, "projects/" + project.CorrelationId), found.Url);
            Assert.Equal("[de-DE] Hello", (await found.Assignments[0].Documents[0].DeliveredDocument.GetStringsAsync())[0]);
            // A fresh GUID matches no project, so FindAsync throws instead of returning null.
            await Assert.ThrowsAsync<ProjectNotFoundException>(() => Project.FindAsync(Guid.NewGuid().ToString()));
        }

        [Fact]
        public async Task CancelledAssignmentEndsInTranslationCanceledException()
        {
            Project project = await CreateProjectAsync("de-DE");

            // Cancelling is the only step here; no assignment is finished.
            await platform.CallAsync("POST", $"standin/assignments/{project.Assignments[0].Id}/cancel");

            await Assert.ThrowsAsync<TranslationCanceledException>(() => project.Assignments[0].WaitForFinishAsync());
            // The project-level wait fails too and leaves the project's Status as Cancelled.
            await Assert.ThrowsAsync<TranslationCanceledException>(() => project.WaitForFinishAsync());
            Assert.Equal(ProjectStatus.Cancelled, project.Status);
        }

        [Fact]
        public async Task ReferenceListsAndTheDocumentLimitComeFromThePlatform()
        {
            // Each reference list is an awaitable Value; the expected order is the order the
            // replacement returns.
            Assert.Equal(new[] { "EUR", "USD" }, (await InvoicingAccount.AvailableAccounts.Value).Select(a => a.Currency));
            Assert.Equal(new[] { "Translation", "Translation and review" }, (await Product.SupportedProducts.Value).Select(p => p.Name));
            Assert.Equal(new[] { "General", "Marketing", "Technical" }, (await WorkArea.SupportedWorkAreas.Value).Select(w => w.Name));
            Assert.Equal(new[] { "Default terminology", "Product names" }, (await Terminology.AvailableTerminologies.Value).Select(t => t.Name));
            Assert.Equal(50, await Project.MaxDocumentsPerProject.Value);
        }

        [Fact]
        public async Task StatisticsAreReportedOnce()
        {
            // The constructor argument is reported as totalItems (10 below).
            var statistics = new Statistics(10);
            // No traffic is given for de-DE, so its traffic field is empty, giving "de-DE:4:".
            statistics.Add(new CultureInfo("de-DE"), 4);
            statistics.Add(new CultureInfo("fr-FR"), 2, 3);

            await statistics.ReportAsync();

            // The standin route returns what the replacement recorded from ReportAsync.
            JObject reported = JObject.Parse(await platform.CallAsync("GET", "standin/statistics"));
            Assert.Equal(10, (int)reported["totalItems"]);
            Assert.Equal(new[] { "de-DE:4:", "fr-FR:2:3" }, reported["languages"].Select(l => $"{l["language"]}:{l["translatedItems"]}:{l["traffic"]}"));
            // A Statistics instance reports once; a second ReportAsync throws
            // InvalidOperationException.
            await Assert.ThrowsAsync<InvalidOperationException>(() => statistics.ReportAsync());
        }

        [Fact]
        public async Task WrongKeyIsRefused()
        {
            // The key is static; the finally block restores the fixture's key so later tests in
            // the class still authenticate.
            Settings.PrivateKey = "wrong";
            try
            {
                await Assert.ThrowsAsync<UnauthorizedAccessException>(() => Document.UploadAsync(new[] { "Hello" }, English));
            }
            finally
            {
                Settings.PrivateKey = platform.Key;
            }
        }

        private static async Task<Project> CreateProjectAsync(params string[] languages)
        {
            // One frame, "Hello", whose metadata FrameId "a" should come back on the delivered
            // frame.
            var frames = new[] { new Frame("Hello", new Dictionary<string, string> { { "FrameId", "a" } }) };
            ValidatedDocument document = await (await Document.UploadAsync(frames, English)).ValidateAsync();
            // The correlation id is a new GUID per project. The deadline is seven days from now,
            // with the first invoicing account and terminology and the second product and work
            // area from the platform's lists.
            return await Project.CreateAsync(new[] { document }, languages.Select(l => new CultureInfo(l)).ToList(), Guid.NewGuid().ToString(),
                "Spring", "", "", DateTimeOffset.UtcNow.AddDays(7), (await InvoicingAccount.AvailableAccounts.Value)[0],
                (await Terminology.AvailableTerminologies.Value)[0], (await Product.SupportedProducts.Value)[1], (await WorkArea.SupportedWorkAreas.Value)[1]);
        }
    }
}
