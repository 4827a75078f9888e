// Stand-in for the EPiServer CMS: users, profile and the edit UI's base types, written from how the add-on calls them.
// The current user is the request's principal (else the thread's); roles WebAdmins and Administrators have admin access.
using System;
using System.Globalization;
using System.Security.Principal;
using System.Threading;
using System.Web;

namespace EPiServer.Security
{
    public class PrincipalInfo
    {
        public static IPrincipal CurrentPrincipal
            => HttpContext.Current?.User ?? Thread.CurrentPrincipal ?? new GenericPrincipal(new GenericIdentity(string.Empty), new string[0]);

        public static bool HasAdminAccess => CurrentPrincipal.IsInRole("WebAdmins") || CurrentPrincipal.IsInRole("Administrators");
    }
}

namespace EPiServer.Personalization
{
    using EPiServer.Security;

    public class EPiServerProfile
    {
        private EPiServerProfile(string userName)
        {
            UserName = userName;
        }

        public static EPiServerProfile Current
        {
            get
            {
                var identity = PrincipalInfo.CurrentPrincipal.Identity;
                return identity != null && identity.IsAuthenticated && !string.IsNullOrEmpty(identity.Name) ? new EPiServerProfile(identity.Name) : null;
            }
        }

        public string UserName { get; }
        public string DisplayName => UserName;
        public CultureInfo Culture => CultureInfo.CurrentCulture;
    }
}

namespace EPiServer.Shell.WebForms
{
    public class WebFormsBase : System.Web.UI.Page
    {
    }
}

namespace EPiServer.Shell.ViewComposition
{
    [AttributeUsage(AttributeTargets.Class)]
    public class ComponentAttribute : Attribute
    {
        public string PlugInAreas { get; set; }
        public string Categories { get; set; }
        public string WidgetType { get; set; }
        public string LanguagePath { get; set; }
    }
}

// Namespaces the add-on names in using lines only.
namespace EPiServer.Framework.Blobs
{
    internal class Placeholder { }
}

namespace EPiServer.Shell.Services.Rest
{
    internal class Placeholder { }
}

namespace EPiServer.UI.Generic
{
    internal class Placeholder { }
}
