/*
 * Base controller resolver that builds the connector's two controllers by hand. Derived classes
 * supply the repositories, resolvers, importer, user manager and post-reimport actions through
 * abstract factory methods. A dictionary built in the constructor maps each controller type to a
 * creation method, and each Resolve calls the factories again for the new controller. The project
 * mapper is either the sample mapper or a chain of DocumentMapper, AssignmentMapper and
 * ProjectMapper.
 */
using System;
using System.Collections.Generic;
using System.Web.Http.Controllers;
using AldaLio.Connectors.Core;
using AldaLio.Connectors.Core.Configuration;
using AldaLio.Connectors.Core.Repository;
using AldaLio.Connectors.Web.Api.Controllers.Projects;
using AldaLio.Connectors.Core.Project;
using AldaLio.Connectors.Core.Services.Projects;

namespace AldaLio.Connectors.Web.Api.Initialization
{
    public abstract class PureDiControllerResolver : IControllerResolver
    {
        private readonly IFeatureToggles featureToggles;
        private readonly ITestingToggles testingToggles;
        private readonly IDictionary<Type, Func<IHttpController>> resolvers;

        protected abstract IProjectRepository CreateProjectRepository();
        protected abstract IDocumentPathResolver CreateDocumentPathResolver();
        protected abstract ILanguageDisplayNameResolver CreateLanguageDisplayNameResolver();
        protected abstract IDocumentImporter CreateDocumentImporter();
        protected abstract IProjectFieldsRepository CreateProjectFieldsRepository();
        protected abstract IUserManager CreateUserManager();
        protected abstract IEnumerable<IPostReimportAction> GetPostReimportActions();

        protected PureDiControllerResolver(IFeatureToggles featureToggles, ITestingToggles testingToggles)
        {
            this.featureToggles = featureToggles;
            this.testingToggles = testingToggles;
            // Only method references are stored here; the abstract factories run later, at Resolve
            // time, after the derived constructors have finished.
            resolvers = InitializeResolvers();
        }

        private Dictionary<Type, Func<IHttpController>> InitializeResolvers()
        {
            var controllerResolvers = new Dictionary<System.Type, System.Func<System.Web.Http.Controllers.IHttpController>>();
            controllerResolvers.Add(typeof(ProjectsController), CreateProjectsController);
            controllerResolvers.Add(typeof(ReImportController), CreateDocumentsController);
            return controllerResolvers;
        }

        /// <summary>
        /// Any type not in the dictionary throws an InvalidOperationException that names the type.
        /// </summary>
        public IHttpController Resolve(Type controllerType)
        {
            if (!resolvers.ContainsKey(controllerType))
            {
                throw new InvalidOperationException($"Cannot create instance of {controllerType}.");
            }
            return resolvers[controllerType]();
        }

        public void Release(IHttpController controller)
        {
            (controller as IDisposable)?.Dispose();
        }

        private IHttpController CreateProjectsController()
        {
            return new ProjectsController(featureToggles, CreateProjectRepository(), CreateProjectMapper());
        }

        /// <summary>
        /// Builds the ReImportController, calling each factory once for the controller being built.
        /// </summary>
        private IHttpController CreateDocumentsController()
        {
            return new ReImportController(CreateProjectRepository(), CreateProjectMapper(), CreateDocumentImporter(),
                CreateProjectFieldsRepository(), CreateUserManager(), GetPostReimportActions());
        }

        /// <summary>
        /// The mock toggle is read on every call. Otherwise the document path resolver feeds
        /// DocumentMapper, which feeds AssignmentMapper together with the display-name resolver,
        /// and ProjectMapper wraps the result.
        /// </summary>
        private IProjectMapper CreateProjectMapper()
        {
            if (testingToggles.IsProjectMockDataEnabled)
            {
                return new MockProjectMapper();
            }

            var documentPathResolver = CreateDocumentPathResolver();
            var documentMapper = new DocumentMapper(documentPathResolver);
            var assignmentMapper = new AssignmentMapper(CreateLanguageDisplayNameResolver(), documentMapper);

            return new ProjectMapper(assignmentMapper);
        }
    }
}
