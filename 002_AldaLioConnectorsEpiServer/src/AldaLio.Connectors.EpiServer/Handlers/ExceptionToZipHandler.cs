/*
 * Builds a diagnostic zip for one project and sends it to the browser as a download.
 * ProcessRequest checks the projectId query value, loads the project and the connector settings,
 * and reads the log bytes. SaveDiagnosticInfo then adds XML snapshots of the project and settings,
 * plus the log, as three entries, and StreamZipFile writes the archive straight to the response.
 * Entries must be added before the save, and the using block disposes the archive after streaming.
 */
using Ionic.Zip;
using AldaLio.Connectors.Core;
using AldaLio.Connectors.Core.Project;
using AldaLio.Connectors.EpiServer.Helpers;
using AldaLio.Connectors.EpiServer.Repository;
using AldaLio.Connectors.EpiServer.Settings;
using System;
using System.Web;
using Newtonsoft.Json;

namespace AldaLio.Connectors.EpiServer.Handlers
{
    /// <summary>
    /// Generates fault report; packages project and EPiServerConnector settings in zip and sends it to the browser.
    /// </summary>
    public class ExceptionToZipHandler : IHttpHandler
    {
        /// <summary>
        /// Processes the request.
        /// </summary>
        /// <param name="context">HTTP context.</param>
        public void ProcessRequest(HttpContext context)
        {
            var projectId = context.Request.QueryString["projectId"];
            // A missing or non-GUID value ends the request with status 400; the return keeps
            // execution from going on if Response.End does not abort the thread.
            if (string.IsNullOrEmpty(projectId) || !Guid.TryParse(projectId, out Guid parsedProjectId))
            {
                ConnectorContext.Log.Warning("ExceptionToZipHandler invoked with no project ID");
                context.Response.StatusCode = 400;
                context.Response.End();
                return;
            }
            var repository = ProjectRepositoryFactory.Create();
            var project = repository.FindProject(parsedProjectId);
            // A missing project is only logged; the report is still built, and null is passed on
            // to SaveDiagnosticInfo.
            if (project == null)
            { 
                ConnectorContext.Log.Warning($"ExceptionToZipHandler not able to find project with ID: {projectId}"); 
            }
            // The cast throws InvalidCastException if the settings repository returns a different
            // settings type.
            var translationSettings = (EpiserverConnectorSettings) ConnectorSettingsRepositoryFactory.Create().GetConnectorSettings();

            var logFileContents = FeedbackHelper.GetLogFileContents();

            using (var zipFile = new ZipFile())
            {
                SaveDiagnosticInfo(zipFile, project, translationSettings, logFileContents);

                StreamZipFile(context.Response, zipFile);

            }
        }

        private static void SaveDiagnosticInfo(ZipFile zipFile, IProject project, EpiserverConnectorSettings translationSettings, byte[] logFileContents)
        {
            ProjectDiagnosticData projectDiagnosticData = ProjectDiagnosticData.FromProject(project);
            TranslationSettingDiagnosticData translationSettingDiagnosticData = TranslationSettingDiagnosticData.FromTranslationSettings(translationSettings);
            zipFile.AddEntry("Project.xml", projectDiagnosticData.XmlSerialize());
            zipFile.AddEntry("Settings.xml", translationSettingDiagnosticData.XmlSerialize());
            zipFile.AddEntry("EPiServer.log", logFileContents);
        }

        private static void StreamZipFile(HttpResponse httpResponse, ZipFile zipFile)
        {
            // Clearing buffered content and headers keeps anything written earlier out of the
            // download, so the body holds only the zip bytes. The attachment header makes the
            // browser save them as AldaLioReport.zip.
            httpResponse.ClearContent();
            httpResponse.ClearHeaders();
            httpResponse.ContentType = "application/zip";
            httpResponse.AppendHeader("content-disposition", "attachment; filename=AldaLioReport.zip");
            zipFile.Save(httpResponse.OutputStream);
        }

        /// <summary>
        /// Returning false makes ASP.NET create a new handler instance for each request.
        /// </summary>
        public bool IsReusable
        {
            get
            {
                return false;
            }
        }
    }
}
