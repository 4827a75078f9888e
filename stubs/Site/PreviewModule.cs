// The host's part of the site (not the add-on): the CMS's preview of a page at the URL the CMS stand-in gives for
// preview mode (/EPiServer/CMS/Content/<language>/<URL segments>,,<content reference>/), rendered by a plain template:
// the page's name as title and its text properties. A module, as a handler path can't match the URL's folders.
using System;
using System.Globalization;
using System.Web;
using EPiServer;
using EPiServer.Core;
using EPiServer.ServiceLocation;

namespace AldaLio.Site
{
    public class PreviewModule : IHttpModule
    {
        public void Init(HttpApplication application)
        {
            application.BeginRequest += (sender, e) =>
            {
                var context = ((HttpApplication)sender).Context;
                var path = context.Request.Path.TrimEnd('/');
                var at = path.LastIndexOf(",,", StringComparison.Ordinal);
                if (!path.StartsWith("/EPiServer/CMS/Content/", StringComparison.OrdinalIgnoreCase) || at < 0) return;
                PageData page;
                if (!ServiceLocator.Current.GetInstance<IContentLoader>().TryGet(ContentReference.Parse(path.Substring(at + 2)),
                        CultureInfo.GetCultureInfo(path.Split('/')[4]), out page))
                    context.Response.StatusCode = 404;
                else
                {
                    context.Response.ContentType = "text/html";
                    context.Response.Write($"<html><head><title>{HttpUtility.HtmlEncode(page.Name)}</title></head><body>");
                    foreach (var property in page.Property)
                        if (!property.IsMetaData && (property.Value is string || property.Value is XhtmlString))
                            context.Response.Write(property.Value is string ? $"<h1>{HttpUtility.HtmlEncode(property.Value)}</h1>" : property.Value.ToString());
                    context.Response.Write("</body></html>");
                }
                ((HttpApplication)sender).CompleteRequest();
            };
        }

        public void Dispose()
        {
        }
    }
}
