/*
 * Runs the connector's Web API setup in an in-memory HttpServer with no network and no hosting.
 * ConnectorApiInitializer is given an authorizer, a Resolver and Toggles. Toggles supplies the
 * feature flags and configuration, Projects is an in-memory project repository, and Resolver hands
 * Projects to the controllers and null for its other services. Send sets the caller through the
 * request context's principal, and an empty user name makes the caller anonymous. xunit creates a
 * new class instance for each test, so Toggles and Projects start fresh in every test.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Net;
using System.Net.Http;
using System.Security.Principal;
using System.Threading;
using System.Web.Http;
using System.Web.Http.Controllers;
using AldaLio.Connectors.Core;
using AldaLio.Connectors.Core.Basket;
using AldaLio.Connectors.Core.Configuration;
using AldaLio.Connectors.Core.Fields;
using AldaLio.Connectors.Core.Project;
using AldaLio.Connectors.Core.Repository;
using AldaLio.Connectors.Core.Services.Projects;
using LanguageMapping = AldaLio.Connectors.Core.Settings.LanguageMapping;
using AldaLio.Connectors.Web.Api.Initialization;
using Newtonsoft.Json.Linq;
using Xunit;

namespace AldaLio.Tests.WebApi
{
    public class ConnectorApiTests
    {
        /// <summary>
        /// Shared by every server that this test instance starts, so a change made during a test
        /// affects servers that are already running.
        /// </summary>
        private readonly Toggles toggles = new Toggles();
        private readonly Projects projects = new Projects();

        [Fact]
        public void ProjectRoutesAnswerUnderTheConnectorPrefixThroughTheCoreMapper()
        {
            var english = new CultureInfo("en-US");
            // One item with an en-US to en-US mapping and no exported fields.
            var item = new TemporaryProjectItem(null, 1, 1, new LanguageMapping(english, english), new ExportedFieldDescription[0]);
            // Only a temporary project exists; the repository returns no projects in progress or
            // completed.
            projects.Temporary.Add(new TemporaryProject(Guid.NewGuid(), new CheckoutMetadata(new User("jdoe", "Jane Doe")) { Title = "Brochure" },
                new ITemporaryProjectItem[] { item }, 120, false));
            // AuthorizeIfLoggedIn lets the "editor" user through because a GenericIdentity with a
            // non-empty name counts as authenticated.
            var server = Start(new AuthorizeIfLoggedIn());

            var inProgress = JObject.Parse(Send(server, HttpMethod.Get, "aldalio/api/projects/in-progress", "editor").Content.ReadAsStringAsync().Result);
            var completed = JObject.Parse(Send(server, HttpMethod.Get, "aldalio/api/projects/completed", "editor").Content.ReadAsStringAsync().Result);

            Assert.Equal("Brochure", (string)inProgress["projects"][0]["name"]);
            Assert.Equal("Jane Doe", (string)inProgress["projects"][0]["author"]);
            // A temporary project shows in the in-progress list with status "underCreation".
            Assert.Equal("underCreation", (string)inProgress["projects"][0]["status"]);
            Assert.Empty(completed["projects"]);
            // The same server, after the toggle is turned off, answers the completed list with
            // 500, so the toggle is read on each request.
            toggles.IsNewProjectsOverviewEnabled = false;
            Assert.Equal(HttpStatusCode.InternalServerError, Send(server, HttpMethod.Get, "aldalio/api/projects/completed", "editor").StatusCode);
        }

        [Fact]
        public void AnonymousRequestsAreRefusedUnlessEveryoneIsAuthorized()
        {
            // An empty user name gives an unauthenticated identity: refused with 401 by
            // AuthorizeIfLoggedIn, let through with 200 by AuthorizeAll.
            Assert.Equal(HttpStatusCode.Unauthorized, Send(Start(new AuthorizeIfLoggedIn()), HttpMethod.Get, "aldalio/api/projects/completed", "").StatusCode);
            Assert.Equal(HttpStatusCode.OK, Send(Start(new AuthorizeAll()), HttpMethod.Get, "aldalio/api/projects/completed", "").StatusCode);
        }

        [Fact]
        public void ReImportRefusesAnInvalidRequestAndAnUnknownProject()
        {
            var server = Start(new AuthorizeIfLoggedIn());
            // Assignment 0 is refused with 400 before any project lookup.
            var invalid = Send(server, HttpMethod.Put, $"aldalio/api/projects/{Guid.NewGuid()}/assignments/0/documents/3", "editor");
            // Assignment 2 passes that check, but no project in Projects has this random id, so
            // the answer is 404.
            var unknown = Send(server, HttpMethod.Put, $"aldalio/api/projects/{Guid.NewGuid()}/assignments/2/documents/3", "editor");

            Assert.Equal(HttpStatusCode.BadRequest, invalid.StatusCode);
            Assert.Contains("Invalid assignmentId", invalid.Content.ReadAsStringAsync().Result);
            Assert.Equal(HttpStatusCode.NotFound, unknown.StatusCode);
        }

        [Fact]
        public void RequestsOutsideTheConnectorApiUseTheOriginalActivator()
        {
            // The connector's resolver refuses controllers it does not know, so an answer here comes from Web API's own activator.
            var response = Send(Start(new AuthorizeIfLoggedIn()), HttpMethod.Get, "site/ping", "");

            // PingController at the end of this file supplies the "pong" answer.
            Assert.Equal(HttpStatusCode.OK, response.StatusCode);
            Assert.Contains("pong", response.Content.ReadAsStringAsync().Result);
        }

        /// <summary>
        /// Each call builds a new HttpConfiguration, so every server gets its own routes,
        /// authorizer and resolver.
        /// </summary>
        private HttpServer Start(IConnectorApiAuthorizer authorizer)
        {
            var configuration = new HttpConfiguration();
            // Toggles serves as both the configuration and the feature toggles, here and in
            // Resolver's base call.
            new ConnectorApiInitializer(configuration, authorizer, new Resolver(toggles, projects), toggles).Initialize();
            return new HttpServer(configuration);
        }

        private static HttpResponseMessage Send(HttpServer server, HttpMethod method, string path, string user)
        {
            // The host name is arbitrary; the request never leaves the process.
            var request = new HttpRequestMessage(method, "http://localhost/" + path);
            // The principal is set on the request context rather than on the thread.
            request.SetRequestContext(new HttpRequestContext { Principal = new GenericPrincipal(new GenericIdentity(user), new string[0]) });
            return new HttpMessageInvoker(server).SendAsync(request, CancellationToken.None).Result;
        }

        private class Toggles : IFeatureToggles, ITestingToggles, IConnectorConfiguration
        {
            public bool IsSourceToSourceEnabled => false;
            public string HtmlPreviewDropFolder => null;
            /// <summary>
            /// The only settable toggle, so a test can turn the new projects overview off in
            /// mid-test.
            /// </summary>
            public bool IsNewProjectsOverviewEnabled { get; set; } = true;
            public bool IsProjectMockDataEnabled => false;
            public bool IsApiAuthorizationDisabled => false;
            public bool IsAttributeRouteMappingDisabled => false;
        }

        // The CMS side: the project store the EPiServer layer keeps.
        private class Projects : IProjectRepository
        {
            /// <summary>
            /// Public so a test can seed temporary projects directly.
            /// </summary>
            public readonly List<ITemporaryProject> Temporary = new List<ITemporaryProject>();
            public void SaveTemporaryProject(ITemporaryProject temporaryProject) => Temporary.Add(temporaryProject);
            /// <summary>
            /// Returns the live list rather than a copy, so later adds and removes show up.
            /// </summary>
            public List<ITemporaryProject> GetAllTemporaryProjects() => Temporary;
            public void RemoveTemporaryProject(Guid projectId) => Temporary.RemoveAll(p => p.Id == projectId);
            public void SaveProject(IProject project) { }
            public IReadOnlyCollection<IProject> GetProjectsInProgress() => new IProject[0];
            public IReadOnlyCollection<IProject> GetCompletedProjects() => new IProject[0];
            /// <summary>
            /// Never finds a saved project; only temporary projects can be found.
            /// </summary>
            public IProject FindProject(Guid projectId) => null;
            public ITemporaryProject FindTemporaryProject(Guid projectId) => Temporary.Find(p => p.Id == projectId);
        }

        private class Resolver : PureDiControllerResolver
        {
            private readonly Projects projects;

            public Resolver(Toggles toggles, Projects projects) : base(toggles, toggles)
            {
                this.projects = projects;
            }

            /// <summary>
            /// Every controller that the resolver builds gets the same Projects instance that the
            /// test seeded.
            /// </summary>
            protected override IProjectRepository CreateProjectRepository() => projects;
            protected override IDocumentPathResolver CreateDocumentPathResolver() => null;
            protected override ILanguageDisplayNameResolver CreateLanguageDisplayNameResolver() => null;
            protected override IDocumentImporter CreateDocumentImporter() => null;
            protected override IProjectFieldsRepository CreateProjectFieldsRepository() => null;
            protected override IUserManager CreateUserManager() => null;
            protected override IEnumerable<IPostReimportAction> GetPostReimportActions() => new IPostReimportAction[0];
        }
    }

    /// <summary>
    /// An attribute-routed controller outside the connector's API; Web API's own controller
    /// discovery finds it because it is public.
    /// </summary>
    public class PingController : ApiController
    {
        [Route("site/ping")]
        public string Get() => "pong";
    }
}
