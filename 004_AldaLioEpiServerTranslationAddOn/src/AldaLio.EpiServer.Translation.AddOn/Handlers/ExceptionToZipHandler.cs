/*
 * Serves a diagnostic report for one translation project as a zip download. ProcessRequest reads
 * the projectId query value and loads the project, the connector settings and the log file bytes.
 * SaveDiagnosticInfo then turns the project and settings into flat diagnostic classes, serializes
 * each to indented XML with XmlSerialize, and adds both, plus the log, to a ZipFile. StreamZipFile
 * replaces the response headers and writes the archive to the output stream. The diagnostic
 * classes copy only chosen fields, reducing nested objects and cultures to strings or small
 * records.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Web;
using System.Xml;
using System.Xml.Serialization;
using Ionic.Zip;
using AldaLio.Connectors.Core;
using AldaLio.Connectors.Core.Project;
using AldaLio.EpiServer.Translation.AddOn.Helpers;
using AldaLio.EpiServer.Translation.AddOn.Repository;
using AldaLio.EpiServer.Translation.AddOn.Settings;

namespace AldaLio.EpiServer.Translation.AddOn.Handlers
{
    public static class XmlExtension
    {
        /// <summary>
        /// The public overload always passes null, so the single-type XmlSerializer constructor is
        /// used.
        /// </summary>
        public static string XmlSerialize<T>(this T objectToSerialize)
        {
            return XmlSerialize(objectToSerialize, null);
        }

        private static string XmlSerialize<T>(T objectToSerialize, Type[] extraTypes)
        {
            StringWriter stream = null;
            // If building the serializer or serializing throws, the finally block closes the
            // writer and the exception propagates. The return below is reached only on success,
            // and StringWriter.ToString still yields the text after Close.
            try
            {
                var serializer = extraTypes != null
                    ? new XmlSerializer(typeof(T), extraTypes)
                    : new XmlSerializer(typeof(T));

                stream = new StringWriter();
                // Indented formatting puts each element on its own line, which keeps the files
                // readable when the archive is opened.
                var writer = new XmlTextWriter(stream)
                {
                    Formatting = Formatting.Indented
                };
                serializer.Serialize(writer, objectToSerialize);
            }
            finally
            {
                stream?.Close();
            }
            return stream.ToString();
        }
    }

    [Serializable]
    public class CultureMappingDiagnosticData
    {
        /// <summary>
        /// Returns null for a null mapping. Otherwise both cultures must be non-null, and each is
        /// stored by its Name, such as en-US.
        /// </summary>
        public static CultureMappingDiagnosticData FromEpiCultureMapping(CultureMapping cultureMapping)
        {
            if (cultureMapping == null)
            {
                return null;
            }

            return new CultureMappingDiagnosticData
            {
                CmsLanguage = cultureMapping.CmsLanguage.Name,
                CynevexLanguage = cultureMapping.CynevexLanguage.Name
            };
        }

        public string CmsLanguage { get; set; }

        public string CynevexLanguage { get; set; }
    }

    public class ExceptionToZipHandler : IHttpHandler
    {
        public void ProcessRequest(HttpContext context)
        {
            var id = context.Request.QueryString["projectId"];
            // A missing or non-GUID value ends the request with status 400 before any data is
            // loaded.
            if (string.IsNullOrEmpty(id) || !Guid.TryParse(id, out var guid))
            {
                ConnectorContext.Log.Warning("ExceptionToZipHandler invoked with no project ID");
                context.Response.StatusCode = 400;
                context.Response.End();
                return;
            }

            var project = new EpiProjectRepository().FindProject(guid);

            // A missing project is only logged; the report is still built, with null passed on as
            // the project.
            if (project == null)
            {
                ConnectorContext.Log.Warning($"ExceptionToZipHandler not able to find project with ID: {id}");
            }

            var translationSettings = new EpiSettingsRepository().GetSettings();
            var logFileContents = FeedbackHelper.GetLogFileContents();

            // The using block disposes the ZipFile after its contents have been written to the
            // response.
            using (var zipFile = new ZipFile())
            {
                SaveDiagnosticInfo(zipFile, project, translationSettings, logFileContents);
                StreamZipFile(context.Response, zipFile);
            }
        }

        private static void SaveDiagnosticInfo(ZipFile zipFile, Project project, ConnectorSettings translationSettings,
            byte[] logFileContents)
        {
            // Both factory methods return null for null input, which is what happens to the
            // project when the lookup above found nothing.
            var projectDiagnosticData = ProjectDiagnosticData.FromProject(project);
            var translationSettingDiagnosticData = TranslationSettingDiagnosticData.FromTranslationSettings(translationSettings);

            zipFile.AddEntry("Project.xml", projectDiagnosticData.XmlSerialize());
            zipFile.AddEntry("Settings.xml", translationSettingDiagnosticData.XmlSerialize());
            // The entries are added under fixed names, so every report holds the same three files.
            zipFile.AddEntry("EPiServer.log", logFileContents);
        }

        private static void StreamZipFile(HttpResponse httpResponse, ZipFile zipFile)
        {
            // Clearing content and headers first keeps anything already buffered out of the
            // download. The attachment disposition makes the browser save the body as
            // AldaLioReport.zip.
            httpResponse.ClearContent();
            httpResponse.ClearHeaders();
            httpResponse.ContentType = "application/zip";
            httpResponse.AppendHeader("content-disposition", "attachment; filename=AldaLioReport.zip");
            zipFile.Save(httpResponse.OutputStream);
        }

        /// <summary>
        /// False tells ASP.NET not to reuse one handler instance across requests.
        /// </summary>
        public bool IsReusable => false;
    }

    [Serializable]
    public class ProjectDiagnosticData
    {
        /// <summary>
        /// Copies fields under clearer names, such as Created to CreationDate and WordsNumber to
        /// WordCount. Url is dereferenced, so a project with a null Url throws here.
        /// </summary>
        public static ProjectDiagnosticData FromProject(Project project)
        {
            if (project == null)
            {
                return null;
            }

            return new ProjectDiagnosticData
            {
                Id = project.Id,
                CynevexId = project.CynevexId,
                CreationDate = project.Created,
                WasCreatedInDemoMode = project.DemoMode,
                ErrorMessageKey = project.ErrorMessageKey,
                WasImported = project.Imported,
                Metadata = ProjectDiagnosticMetadata.FromMetadata(project.Metadata),
                Status = project.Status,
                Url = project.Url.ToString(),
                WordCount = project.WordsNumber
            };
        }

        public Guid Id { get; set; }

        public int CynevexId { get; set; }

        public DateTimeOffset CreationDate { get; set; }

        public bool WasCreatedInDemoMode { get; set; }

        public bool WasImported { get; set; }

        public string ErrorMessageKey { get; set; }

        public ProjectDiagnosticMetadata Metadata { get; set; }

        public ProjectStatus Status { get; set; }

        public string Url { get; set; }

        public int WordCount { get; set; }
    }
    /// <summary>
    /// FromMetadata flattens the metadata's Owner into a login and a full name, so it needs a
    /// non-null Owner. The four ID fields are nullable ints.
    /// </summary>
    [Serializable]

    public class ProjectDiagnosticMetadata
    {
        public static ProjectDiagnosticMetadata FromMetadata(ProjectMetadata metadata)
        {
            if (metadata == null)
            {
                return null;
            }

            return new ProjectDiagnosticMetadata
            {
                AccountId = metadata.AccountId,
                Deadline = metadata.Deadline,
                ProductId = metadata.ProductId,
                WorkAreaId = metadata.WorkAreaId,
                TerminologyId = metadata.TerminologyId,
                PurchaseOrderNumber = metadata.PurchaseOrderNumber,
                Briefing = metadata.Briefing,
                Title = metadata.Title,
                TargetLanguages = metadata.TargetLanguages,
                OwnerLogin = metadata.Owner.Login,
                OwnerName = metadata.Owner.FullName
            };
        }

        public string Title { get; set; }

        public string Briefing { get; set; }

        public string PurchaseOrderNumber { get; set; }

        public DateTimeOffset Deadline { get; set; }

        public int? AccountId { get; set; }

        public int? TerminologyId { get; set; }

        public int? ProductId { get; set; }

        public int? WorkAreaId { get; set; }

        public List<string> TargetLanguages { get; set; }

        public string OwnerLogin { get; set; }

        public string OwnerName { get; set; }
    }

    [Serializable]
    public class TranslationSettingDiagnosticData
    {
        /// <summary>
        /// Apart from the endpoint, every section and mapping list of the settings is dereferenced
        /// without a null check. The endpoint is read with ?., so a missing endpoint gives a null
        /// URL. Culture mappings become small records, the other mappings become short text lines,
        /// and metadata property IDs are turned into strings with ToString.
        /// </summary>
        public static TranslationSettingDiagnosticData FromTranslationSettings(ConnectorSettings settings)
        {
            if (settings == null)
            {
                return null;
            }

            return new TranslationSettingDiagnosticData
            {
                ConnectionKey = settings.ConnectionSettings.Key,
                ConnectionEndpointUrl = settings.ConnectionSettings.Endpoint?.OriginalString,
                DemoModeEnabled = settings.ConnectionSettings.IsDemoMode,
                ProjectNamePrefix = settings.GlobalSettings.ProjectNamePrefix,
                MaximumBasketItems = settings.GlobalSettings.BasketItemLimit,
                CultureMappings =
                    settings.CultureMappings
                    .Select(CultureMappingDiagnosticData.FromEpiCultureMapping)
                    .ToList(),
                TerminologyMappings = settings.TerminologyMappings
                    .Select(GetCynevexMappingShortInfo)
                    .ToList(),
                WorkAreaMappings = settings.WorkAreaMappings
                    .Select(GetCynevexMappingShortInfo)
                    .ToList(),
                ProductMappings = settings.ProductMappings
                    .Select(GetCynevexMappingShortInfo)
                    .ToList(),
                InvoicingAccountMappings = settings.InvoicingAccountMappings
                    .Select(GetCynevexMappingShortInfo)
                    .ToList(),
                ExcludedPageTypeIds = settings.FieldSettings.ExcludedPageTypeIds,
                ExcludedBlockTypeIds = settings.FieldSettings.ExcludedBlockTypeIds,
                ExcludedFieldIds = settings.FieldSettings.ExcludedFieldIds,
                ExcludedMetadataPropertyIds =
                    settings.FieldSettings.ExcludedMetadataPropertyIds
                        .Select(id => id.ToString()).ToList()
            };
        }
        /// <summary>
        /// Formats one mapping as a single line. For example, a mapping with CynevexId 12 and Name
        /// Legal yields ID:12, NAME:Legal.
        /// </summary>
        private static string GetCynevexMappingShortInfo(CynevexItemMapping cynevexItemMapping)
        {
            return $"ID:{cynevexItemMapping.CynevexId}, NAME:{cynevexItemMapping.Name}";
        }

        public string ConnectionKey { get; set; }

        public string ConnectionEndpointUrl { get; set; }

        public bool DemoModeEnabled { get; set; }

        public string ProjectNamePrefix { get; set; }

        public int MaximumBasketItems { get; set; }

        public List<CultureMappingDiagnosticData> CultureMappings { get; set; }

        public List<string> TerminologyMappings { get; set; }

        public List<string> WorkAreaMappings { get; set; }

        public List<string> ProductMappings { get; set; }

        public List<string> InvoicingAccountMappings { get; set; }

        public List<int> ExcludedPageTypeIds { get; set; }

        public List<int> ExcludedBlockTypeIds { get; set; }

        public List<int> ExcludedFieldIds { get; set; }

        public List<string> ExcludedMetadataPropertyIds { get; set; }
    }
}
