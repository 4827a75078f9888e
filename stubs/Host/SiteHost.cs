// The host's part (stands in for IIS): lives in the site's AppDomain (made by ApplicationHost), runs each request
// through HttpRuntime.ProcessRequest with a worker request carrying what the listener received, and signs the
// request in (SignIn module) as the user the listener checked.
using System;
using System.Collections.Generic;
using System.IO;
using System.Security.Principal;
using System.Threading;
using System.Web;
using System.Web.Hosting;

namespace AldaLio.Host
{
    public class SiteHost : MarshalByRefObject
    {
        [Serializable]
        public class Reply
        {
            public int Status;
            public string Reason;
            public string[] Headers;
            public byte[] Body;
        }

        // Made by ApplicationHost before the first request: the SignIn module joins the site's own modules.
        public SiteHost() { HttpApplication.RegisterModule(typeof(SignIn)); }

        public override object InitializeLifetimeService() { return null; }

        public Reply Process(string method, string rawUrl, string[] headers, byte[] body, string user, string[] roles, string remote, int port)
        {
            var request = new WorkerRequest(method, rawUrl, headers, body, remote, port);
            request.User = new GenericPrincipal(new GenericIdentity(user ?? "", user == null ? "" : "Basic"), roles);
            HttpRuntime.ProcessRequest(request);
            request.Done.WaitOne();
            return new Reply { Status = request.Status, Reason = request.Reason, Headers = request.ResponseHeaders.ToArray(), Body = request.Output.ToArray() };
        }
    }

    // Sets HttpContext.User to the user the host signed in (an anonymous one when no Basic header came).
    public class SignIn : IHttpModule
    {
        public void Init(HttpApplication application)
        {
            application.AuthenticateRequest += (sender, e) =>
            {
                var context = ((HttpApplication)sender).Context;
                context.User = Thread.CurrentPrincipal = ((WorkerRequest)((IServiceProvider)context).GetService(typeof(HttpWorkerRequest))).User;
            };
        }

        public void Dispose() { }
    }

    public class WorkerRequest : SimpleWorkerRequest
    {
        readonly string method, path, query, rawUrl, remote;
        readonly int port;
        readonly string[] headers;
        readonly byte[] body;
        string filePath, pathInfo;
        public IPrincipal User;
        public int Status = 200;
        public string Reason;
        public readonly List<string> ResponseHeaders = new List<string>();
        public readonly MemoryStream Output = new MemoryStream();
        public readonly ManualResetEvent Done = new ManualResetEvent(false);

        public WorkerRequest(string method, string rawUrl, string[] headers, byte[] body, string remote, int port)
            : base("", "", TextWriter.Null)
        {
            this.method = method;
            this.rawUrl = rawUrl;
            this.headers = headers;
            this.body = body;
            this.remote = remote;
            this.port = port;
            int q = rawUrl.IndexOf('?');
            path = HttpUtility.UrlDecode(q < 0 ? rawUrl : rawUrl.Substring(0, q));
            query = q < 0 ? "" : rawUrl.Substring(q + 1);
            // Split "/Svc.asmx/Method" into the file and the path info after it, as IIS does.
            filePath = path;
            pathInfo = "";
            for (int slash = path.IndexOf('/', 1); slash > 0; slash = path.IndexOf('/', slash + 1))
                if (path.LastIndexOf('.', slash) > path.LastIndexOf('/', slash - 1) && File.Exists(HttpRuntime.AppDomainAppPath + path.Substring(1, slash - 1)))
                {
                    filePath = path.Substring(0, slash);
                    pathInfo = path.Substring(slash);
                    break;
                }
        }

        public override string GetHttpVerbName() { return method; }
        public override string GetUriPath() { return path; }
        public override string GetFilePath() { return filePath; }
        public override string GetPathInfo() { return pathInfo; }
        public override string GetFilePathTranslated() { return MapPath(filePath); }
        public override string GetQueryString() { return query; }
        public override string GetRawUrl() { return rawUrl; }
        public override string GetRemoteAddress() { return remote; }
        public override string GetLocalAddress() { return "127.0.0.1"; }
        public override int GetLocalPort() { return port; }
        public override string GetServerName() { return "127.0.0.1"; }

        public override string GetKnownRequestHeader(int index)
        {
            return Header(GetKnownRequestHeaderName(index));
        }

        public override string[][] GetUnknownRequestHeaders()
        {
            var unknown = new List<string[]>();
            for (int i = 0; i < headers.Length; i += 2)
                if (GetKnownRequestHeaderIndex(headers[i]) < 0) unknown.Add(new[] { headers[i], headers[i + 1] });
            return unknown.ToArray();
        }

        public override string GetUnknownRequestHeader(string name) { return Header(name); }

        string Header(string name)
        {
            string found = null;
            for (int i = 0; i < headers.Length; i += 2)
                if (string.Equals(headers[i], name, StringComparison.OrdinalIgnoreCase)) found = found == null ? headers[i + 1] : found + "," + headers[i + 1];
            return found;
        }

        public override byte[] GetPreloadedEntityBody() { return body; }
        public override bool IsEntireEntityBodyIsPreloaded() { return true; }
        public override int ReadEntityBody(byte[] buffer, int size) { return 0; }

        public override void SendStatus(int statusCode, string statusDescription)
        {
            Status = statusCode;
            Reason = statusDescription;
        }

        public override void SendKnownResponseHeader(int index, string value) { SendUnknownResponseHeader(GetKnownResponseHeaderName(index), value); }

        public override void SendUnknownResponseHeader(string name, string value)
        {
            ResponseHeaders.Add(name);
            ResponseHeaders.Add(value);
        }

        public override void SendResponseFromMemory(byte[] data, int length) { Output.Write(data, 0, length); }

        public override void SendResponseFromFile(string filename, long offset, long length)
        {
            var bytes = File.ReadAllBytes(filename);
            Output.Write(bytes, (int)offset, (int)(length < 0 ? bytes.Length - offset : length));
        }

        /// <summary>
        /// Response.Flush sends nothing from here, unlike IIS's worker request, which sends
        /// buffered output on each flush; the output only leaves through the Reply after
        /// EndOfRequest.
        /// </summary>
        public override void FlushResponse(bool finalFlush) { }
        public override void EndOfRequest() { Done.Set(); }
    }
}
