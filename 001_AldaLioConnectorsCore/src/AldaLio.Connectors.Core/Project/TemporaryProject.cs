/*
 * Represents a project whose remote creation is pending, and turns it into a saved Project once
 * the API call succeeds. StartProjectCreationAsync uses a process-wide set of ids to stop the same
 * project being created twice at once. It HTML-decodes the title and briefing on a cloned metadata
 * and calls the API with the ordered items. It then maps the returned assignments per matching
 * target language and replaces the temporary record with a Project and its field descriptions. A
 * ConnectorException instead records the error here and saves this back as a temporary project,
 * which RetryProjectCreation can clear and run again.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Threading.Tasks;
using System.Web;
using AldaLio.Connectors.Core.Api;
using AldaLio.Connectors.Core.Basket;
using AldaLio.Connectors.Core.Exceptions;
using AldaLio.Connectors.Core.Fields;
using AldaLio.Connectors.Core.Repository;

namespace AldaLio.Connectors.Core.Project
{
    public sealed class TemporaryProject : ITemporaryProject
    {
        public TemporaryProject(Guid id, ICheckoutMetadata metadata, IList<ITemporaryProjectItem> items, int wordsNumber, bool demoMode)
        {
            Id = id;
            Metadata = metadata;
            Items = new ReadOnlyCollection<ITemporaryProjectItem>(items);
            WordsNumber = wordsNumber;
            Created = DateTimeOffset.Now;
            DemoMode = demoMode;
        }

        /// <summary>
        /// Used to rebuild a stored project: it chains to the short constructor, then restores the
        /// error state and overrides Created with the stored creation time.
        /// </summary>
        public TemporaryProject(Guid id, ICheckoutMetadata metadata, IList<ITemporaryProjectItem> items, DateTimeOffset created, int wordsNumber, bool demoMode, string errorMessage, string exceptionInfo) : this (id, metadata, items, wordsNumber, demoMode)
        {
            ErrorMessage = errorMessage;
            Created = created;
            ExceptionInfo = exceptionInfo;
        }

        public ICheckoutMetadata Metadata { get; }
        public Guid Id { get; }
        public ReadOnlyCollection<ITemporaryProjectItem> Items { get; }
        public DateTimeOffset Created { get; }
        public int WordsNumber { get; }
        public string ErrorMessage { get; set; }
        public bool DemoMode { get; }
        /// <summary>
        /// The error state depends on ErrorMessage alone; an empty or whitespace-only message
        /// counts as no error, which is how RetryProjectCreation resets it.
        /// </summary>
        public bool HasError => !string.IsNullOrWhiteSpace(ErrorMessage);
        public TemporaryProjectStatus Status => HasError ? TemporaryProjectStatus.Failed : TemporaryProjectStatus.UnderCreation;
        public string ExceptionInfo { get; set; }

        public async Task StartProjectCreationAsync(IProjectRepository projectRepository,
            IProjectFieldsRepository projectFieldsRepository,
            IApiManager apiManager, IAssignmentFactory assignmentFactory,
            IDocumentOrderingStrategy documentOrderingStrategy)
        {
            // Checking and adding happen under one lock, so two concurrent callers cannot both
            // start creating the same id; the second caller returns at once without waiting.
            lock (LockObject)
            {
                if (CreatingProjects.Contains(Id))
                {
                    return;
                }
                CreatingProjects.Add(Id);
            }

            // Decoded values go only to the clone sent to the API. Metadata keeps the stored text,
            // and that stored text is what the saved Project receives.
            var metadata = Metadata.Clone();
            metadata.Briefing = HttpUtility.HtmlDecode(Metadata.Briefing);
            metadata.Title = HttpUtility.HtmlDecode(Metadata.Title);

            Api.Project newProject;

            try
            {
                ConnectorContext.Log.Info($"Creating project '{Metadata?.Title}' ({Id})...");
                newProject = await apiManager.CreateProjectAsync(metadata, Id, 
                        documentOrderingStrategy.Order(Items), DemoMode, 
                        metadata.TargetLanguages.Select(lang => lang.CynevexLanguage).Distinct().ToList());
                ConnectorContext.Log.Info($"Project '{Metadata?.Title}' ({Id}) created.");
            }
            catch (ConnectorException e)
            {
                HandleCreationError(e, projectRepository);
                return;
            }
            finally
            {
                // Runs on success, on a handled error and on a propagating exception, so the id is
                // released and a later retry can start.
                RemoveFromCreatingTemporaryProjects();
            }

            var random = new Random();
            // An API id of 0 is replaced by a random number in the range -5000 to -1001, because
            // Random.Next excludes the upper bound.
            var aligoProjectId = newProject.Id == 0 
                ? random.Next(-5000, -1000) 
                : newProject.Id;

            // Each API assignment fans out into one client assignment per metadata target language
            // whose mapped language name equals the assignment's target. For example, two mappings
            // with the same name produce two assignments.
            var assignments = newProject.Assignments.SelectMany(apiAssignment => MapApiAssignmentsToClientAssignments(apiAssignment, Items, 
                GetTargetLanguageMappingsFor(apiAssignment), 
                assignmentFactory)).ToList();
            var fields = Items.Select(x => new ProjectFieldsItem(x.Id, x.ExportedFieldDescriptions)).ToList();

            var projectFields = new ProjectFields(Id, fields);

            var project = 
                new Project(Id, aligoProjectId, 
                    assignments, DateTimeOffset.Now,
                    WordsNumber, DemoMode, 
                    newProject.Url, Metadata.Title, 
                    Metadata.Briefing, Metadata.Deadline,
                    Metadata.AccountId ?? 0, Metadata.TerminologyId ?? 0, 
                    Metadata.ServiceId ?? 0, Metadata.WorkAreaId ?? 0,
                    Metadata.Owner);

            projectRepository.RemoveTemporaryProject(Id);
            projectRepository.SaveProject(project);
            projectFieldsRepository.SaveProjectFields(projectFields);
        }

        public async Task RetryProjectCreation(IProjectRepository projectRepository,
            IProjectFieldsRepository projectFieldsRepository,
            IApiManager apiManager, IAssignmentFactory assignmentFactory,
            IDocumentOrderingStrategy documentOrderingStrategy)
        {
            // Only a failed project may be retried; any other project throws
            // InvalidOperationException.
            if (!HasError)
            {
                throw new InvalidOperationException($"Attempt of re-creating temporary project that is not failed. Project id {Id}");
            }

            // Clearing the error and saving before the new attempt makes the stored status read
            // UnderCreation while creation runs.
            ErrorMessage = string.Empty;
            ExceptionInfo = null;

            projectRepository.SaveTemporaryProject(this);
            
            await StartProjectCreationAsync(projectRepository, projectFieldsRepository, apiManager, assignmentFactory, documentOrderingStrategy);
        }

        private void RemoveFromCreatingTemporaryProjects()
        {
            lock (LockObject)
            {
                if (CreatingProjects.Contains(Id))
                {
                    CreatingProjects.Remove(Id);
                }
            }
        }

        private static IEnumerable<IAssignment> MapApiAssignmentsToClientAssignments(Api.Assignment apiAssignment, IList<ITemporaryProjectItem> items, IEnumerable<Settings.ILanguageMapping> targetLanguagesMappings, IAssignmentFactory assignmentFactory)
        {
            // items.ToArray() is evaluated once per mapping, so each factory call receives its own
            // array.
            return targetLanguagesMappings.Select(targetLanguageMapping
                => assignmentFactory.CreateFrom(apiAssignment, items.ToArray(), targetLanguageMapping)).ToList();
        }

        private IEnumerable<Settings.ILanguageMapping> GetTargetLanguageMappingsFor(Api.Assignment apiAssignment)
        {
            return Metadata.TargetLanguages
                .Where(tl => tl.CynevexLanguage.Name == apiAssignment.TargetLanguage.Name);
        }

        private void HandleCreationError(ConnectorException exception, IProjectRepository projectRepository)
        {
            ConnectorContext.Log.Error($"Failed to create project '{Metadata?.Title}' ({Id}).", exception);

            ErrorMessage = exception.Message;
            ExceptionInfo = exception.ToString();

            // Saving with ErrorMessage set makes the stored project's status Failed.
            projectRepository.SaveTemporaryProject(this);
        }

        /// <summary>
        /// Shared by all instances: the lock and set track the ids whose API creation is in
        /// progress in this process.
        /// </summary>
        private static readonly object LockObject = new object();
        private static readonly HashSet<Guid> CreatingProjects = new HashSet<Guid>();
    }
}
