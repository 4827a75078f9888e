/*
 * Flattened, serializable snapshot of a project. FromProject copies a core IProject into plain
 * fields: dates become ISO 8601 strings, the URL becomes its original string and the owner becomes
 * a login and a full name. Assignments go through AssignmentDto. ToProject reverses each of these
 * conversions and builds a new Core.Project.Project.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using AldaLio.Connectors.Core;
using AldaLio.Connectors.Core.Project;

namespace AldaLio.Connectors.EpiServer.Repository.Entities.Projects
{
    public class ProjectDto
    {
        public Guid Id { get; set; }
        public int CynevexId { get; set; }
        public string CynevexUrl { get; set; }
        public List<AssignmentDto> Assignments { get; set; }
        public bool IsDemoMode { get; set; }
        public string CreationDate { get; set; }
        public int WordCount { get; set; }
        public string Title { get; set; }
        public string Briefing { get; set; }
        public string Deadline { get; set; }
        public int AccountId { get; set; }
        public int TerminologyId { get; set; }
        public int ServiceId { get; set; }
        public int WorkAreaId { get; set; }
        public string AuthorLogin { get; set; }
        public string AuthorFullName { get; set; }

        public static ProjectDto FromProject(IProject project)
        {
            return new ProjectDto
            {
                Id = project.Id,
                IsDemoMode = project.DemoMode,
                CynevexId = project.CynevexId,
                CreationDate = project.Created.ToIso8601String(),
                WordCount = project.WordsNumber,
                CynevexUrl = project.Url.OriginalString,
                Assignments = project.Assignments.Cast<EpiAssignment>().Select(AssignmentDto.FromAssignment).ToList(),
                AccountId = project.AccountId,
                Briefing = project.Briefing,
                Deadline = project.Deadline.ToIso8601String(),
                ServiceId = project.ServiceId,
                TerminologyId = project.TerminologyId,
                Title = project.Title,
                WorkAreaId = project.WorkAreaId,
                AuthorLogin = project.Owner.Login,
                AuthorFullName = project.Owner.FullName
            };
        }

        public IProject ToProject()
        {
            // The arguments are positional, so their order must match the Project constructor.
            return new Core.Project.Project(
                Id,
                CynevexId,
                Assignments.Select(a => a.ToAssignment()).ToList(),
                CreationDate.ParseAsIso8601Timestamp(),
                WordCount,
                IsDemoMode,
                new Uri(CynevexUrl),
                Title, 
                Briefing, 
                Deadline.ParseAsIso8601Timestamp(), 
                AccountId, 
                TerminologyId, 
                ServiceId, 
                WorkAreaId, 
                new User(AuthorLogin, AuthorFullName));
        }
    }
}
