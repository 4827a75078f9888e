// Stands in for the AldaLio translation platform: documents, validation, projects with one assignment per target
// language, reference lists, limits and statistics, all in memory. Callers hold a lock on the instance.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Text;
using Newtonsoft.Json;

namespace AldaLio.TranslationPlatform
{
    internal class Reply
    {
        public int Status;
        public object Json;
        public byte[] Body;
        public string ContentType, Name, Language;

        public Reply(int status, object json = null)
        {
            Status = status;
            Json = json;
        }
    }

    internal class Platform
    {
        private const string FrameType = "application/vnd.lw.api+json";
        private static readonly TimeSpan ValidationTime = TimeSpan.FromSeconds(0.5);
        private readonly Data data;
        private readonly string baseUrl;
        private readonly TimeSpan finishAfter;
        private readonly Dictionary<int, StoredDocument> documents = new Dictionary<int, StoredDocument>();
        private readonly Dictionary<string, Project> projects = new Dictionary<string, Project>();
        private int lastId;
        private Statistics statistics;

        public Platform(Data data, string baseUrl, TimeSpan finishAfter)
        {
            this.data = data;
            this.baseUrl = baseUrl;
            this.finishAfter = finishAfter;
        }

        public Reply Limits() { return new Reply(200, new { maxDocumentsPerProject = data.MaxDocumentsPerProject }); }
        public Reply Accounts() { return new Reply(200, data.InvoicingAccounts); }
        public Reply Products() { return new Reply(200, data.Products); }
        public Reply WorkAreas() { return new Reply(200, data.WorkAreas); }
        public Reply Terminologies() { return new Reply(200, data.Terminologies); }

        public Reply ReportStatistics(Statistics reported)
        {
            if (reported == null || reported.Languages == null || reported.TotalItems < 0
                || reported.Languages.Any(l => l == null || !IsCulture(l.Language) || l.TranslatedItems < 0 || l.TranslatedItems > reported.TotalItems || l.Traffic < 0))
                return new Reply(400);
            statistics = reported;
            return new Reply(204);
        }

        public Reply LastStatistics() { return statistics == null ? new Reply(404) : new Reply(200, statistics); }

        public Reply Upload(string name, string language, string contentType, byte[] content)
        {
            if (!IsCulture(language) || name != null && (name.Length > 100 || name.Any(c => c > '\u00ff' || char.IsControl(c))))
                return new Reply(400);
            if (content.Length > data.MaxDocumentSize)
                return new Reply(413);
            return new Reply(201, new { id = Store(name, language, contentType, content, ValidationStatus.NotRequested).Id });
        }

        public Reply Find(int id)
        {
            StoredDocument document;
            if (!documents.TryGetValue(id, out document)) return new Reply(404);
            return new Reply(200) { Name = document.Name ?? "", Language = document.Language };
        }

        public Reply Content(int id)
        {
            StoredDocument document;
            if (!documents.TryGetValue(id, out document)) return new Reply(404);
            return new Reply(200) { Body = document.Content, ContentType = document.ContentType ?? "application/binary" };
        }

        public Reply StartValidation(int id)
        {
            StoredDocument document;
            if (!documents.TryGetValue(id, out document)) return new Reply(404);
            if (document.Status != ValidationStatus.NotRequested) return new Reply(409);
            document.Status = ValidationStatus.Pending;
            document.ValidateAt = DateTime.UtcNow + ValidationTime;
            return new Reply(202);
        }

        public Reply ValidationResult(int id)
        {
            StoredDocument document;
            if (!documents.TryGetValue(id, out document)) return new Reply(404);
            return new Reply(200, new { status = document.Status, errors = document.Errors });
        }

        public Reply CancelValidation(int id)
        {
            StoredDocument document;
            if (!documents.TryGetValue(id, out document)) return new Reply(404);
            if (document.Status != ValidationStatus.Pending) return new Reply(409);
            document.Status = ValidationStatus.NotRequested;
            return new Reply(204);
        }

        public Reply PendingValidations()
        {
            return new Reply(200, documents.Values.Where(d => d.Status == ValidationStatus.Pending).Select(d => d.Id).ToList());
        }

        public Reply CreateProject(CreatingProject request)
        {
            if (request == null || string.IsNullOrEmpty(request.CorrelationId)) return new Reply(400);
            if (projects.ContainsKey(request.CorrelationId)) return new Reply(409);
            var sources = (request.SourceDocuments ?? new int[0]).Select(id => documents.ContainsKey(id) ? documents[id] : null).ToList();
            if (sources.Count == 0 || sources.Count > data.MaxDocumentsPerProject || sources.Any(d => d == null || d.Status != ValidationStatus.Succeeded)
                || request.TargetLanguages == null || request.TargetLanguages.Length == 0 || !request.TargetLanguages.All(IsCulture)
                || string.IsNullOrEmpty(request.Title) || request.Deadline <= DateTime.UtcNow
                || data.InvoicingAccounts.All(a => a.Id != request.InvoicingAccount) || data.Terminologies.All(t => t.Id != request.Terminology)
                || request.Product.HasValue && data.Products.All(p => p.Id != request.Product)
                || request.WorkArea.HasValue && data.WorkAreas.All(w => w.Id != request.WorkArea))
                return new Reply(400);

            var info = new CreatedProject
            {
                Id = ++lastId,
                CorrelationId = request.CorrelationId,
                Title = request.Title,
                Url = baseUrl + "projects/" + Uri.EscapeDataString(request.CorrelationId),
                Assignments = request.TargetLanguages.Select(language => new Assignment
                {
                    Id = ++lastId,
                    SourceLanguage = sources[0].Language,
                    TargetLanguage = language,
                    Status = AssignmentStatus.InProgress,
                    Briefing = request.Briefing ?? "",
                    PurchaseOrderNumber = request.PurchaseOrderNumber ?? "",
                    WorkArea = request.WorkArea,
                    Product = request.Product ?? data.Products.Select(p => p.Id).FirstOrDefault(),
                    InvoicingAccount = request.InvoicingAccount,
                    Terminology = request.Terminology,
                    Deadline = request.Deadline,
                    Documents = sources.Select(d => new AssignmentDocument { SourceDocument = d.Id }).ToList(),
                    FinishAt = finishAfter > TimeSpan.Zero ? DateTime.UtcNow + finishAfter : (DateTime?)null
                }).ToList()
            };
            projects[request.CorrelationId] = new Project { Info = info, Status = ProjectStatus.InProgress };
            return new Reply(201);
        }

        public Reply PendingProjects()
        {
            return new Reply(200, projects.Values
                .Where(p => p.Status == ProjectStatus.Active || p.Status == ProjectStatus.InProgress)
                .Select(p => new
                {
                    correlationId = p.Info.CorrelationId,
                    status = p.Status,
                    readyAssignments = p.Info.Assignments.Where(a => a.Status != AssignmentStatus.InProgress).Select(a => a.Id).ToList()
                }).ToList());
        }

        public Reply GetProject(string correlationId)
        {
            Project project;
            return projects.TryGetValue(correlationId, out project) ? new Reply(200, project) : new Reply(404);
        }

        // Stand-in only: finishes or cancels an assignment now instead of after the delay.
        public Reply EndAssignment(int id, bool finish)
        {
            foreach (var project in projects.Values)
            {
                var assignment = project.Info.Assignments.FirstOrDefault(a => a.Id == id);
                if (assignment == null) continue;
                if (assignment.Status != AssignmentStatus.InProgress) return new Reply(409);
                if (finish) Finish(project, assignment);
                else Close(project, assignment, AssignmentStatus.Cancelled);
                return new Reply(204);
            }
            return new Reply(404);
        }

        public void Tick()
        {
            var now = DateTime.UtcNow;
            foreach (var document in documents.Values.Where(d => d.Status == ValidationStatus.Pending && d.ValidateAt <= now).ToList())
                Validate(document);
            foreach (var project in projects.Values)
                foreach (var assignment in project.Info.Assignments.Where(a => a.Status == AssignmentStatus.InProgress && a.FinishAt <= now).ToList())
                    Finish(project, assignment);
        }

        private void Validate(StoredDocument document)
        {
            var errors = new List<ValidationError>();
            if (IsFrames(document))
            {
                var frames = Parse(document.Content)?.Frames;
                if (frames == null || frames.Count == 0)
                    errors.Add(new ValidationError { FrameIndex = 0, Message = "The document has no frames." });
                else
                    for (int i = 0; i < frames.Count; i++)
                        if ((frames[i]?.Text ?? "").Any(c => c < ' ' && c != '\t' && c != '\n' && c != '\r'))
                            errors.Add(new ValidationError { FrameIndex = i, Message = "The frame contains a control character." });
            }
            else if (document.Content.Length == 0)
                errors.Add(new ValidationError { FrameIndex = 0, Message = "The document is empty." });
            document.Errors = errors;
            document.Status = errors.Count == 0 ? ValidationStatus.Succeeded : ValidationStatus.Failed;
        }

        // "Translates" each source document: the same frames and metadata, each non-empty text marked with the target language.
        private void Finish(Project project, Assignment assignment)
        {
            foreach (var item in assignment.Documents)
            {
                var source = documents[item.SourceDocument];
                var content = source.Content;
                var parsed = IsFrames(source) ? Parse(content) : null;
                if (parsed?.Frames != null)
                {
                    foreach (var frame in parsed.Frames.Where(f => !string.IsNullOrEmpty(f?.Text)))
                        frame.Text = "[" + assignment.TargetLanguage + "] " + frame.Text;
                    content = Encoding.UTF8.GetBytes(JsonConvert.SerializeObject(parsed, Wire.Settings));
                }
                item.DeliveredDocument = Store(source.Name, assignment.TargetLanguage, source.ContentType, content, ValidationStatus.Succeeded).Id;
            }
            Close(project, assignment, AssignmentStatus.Finished);
        }

        private static void Close(Project project, Assignment assignment, AssignmentStatus status)
        {
            assignment.Status = status;
            var all = project.Info.Assignments;
            if (all.All(a => a.Status != AssignmentStatus.InProgress))
                project.Status = all.Any(a => a.Status == AssignmentStatus.Finished) ? ProjectStatus.Finished : ProjectStatus.Cancelled;
        }

        private StoredDocument Store(string name, string language, string contentType, byte[] content, ValidationStatus status)
        {
            var document = new StoredDocument { Id = ++lastId, Name = name, Language = language, ContentType = contentType, Content = content, Status = status };
            documents[document.Id] = document;
            return document;
        }

        private static bool IsFrames(StoredDocument document)
        {
            return document.ContentType != null && document.ContentType.StartsWith(FrameType, StringComparison.OrdinalIgnoreCase);
        }

        private static FrameDocument Parse(byte[] content)
        {
            try
            {
                using (var reader = new JsonTextReader(new StreamReader(new MemoryStream(content))))
                    return JsonSerializer.Create(Wire.Settings).Deserialize<FrameDocument>(reader);
            }
            catch (JsonException)
            {
                return null;
            }
        }

        private static bool IsCulture(string name)
        {
            if (string.IsNullOrEmpty(name)) return false;
            try
            {
                CultureInfo.GetCultureInfo(name);
                return true;
            }
            catch (CultureNotFoundException)
            {
                return false;
            }
        }
    }
}
