// The host's part of the site (not the add-on): a small content tree in English (master), German and Swedish, as an
// editor would have made it. Seed() runs at every start (the stand-in keeps content in memory), so ids are stable.
using System.Collections.Generic;
using System.Globalization;
using EPiServer;
using EPiServer.Core;
using EPiServer.DataAccess;
using EPiServer.Security;
using EPiServer.ServiceLocation;
using EPiServer.SpecializedProperties;
using EPiServer.StandIn;

namespace AldaLio.Site
{
    public static class SiteContent
    {
        public static readonly string[] Languages = { "en", "de", "sv" };

        // Returns the start page.
        public static ContentReference Seed()
        {
            var repository = ServiceLocator.Current.GetInstance<IContentRepository>();

            var start = Cms.CreateContent<StartPage>(ContentReference.RootPage, "Home", "en");
            start.Heading = "Welcome";
            start.MainBody = new XhtmlString("<p>Welcome to our site.</p>");
            var startLink = repository.Save(start, SaveAction.Publish, AccessLevel.NoAccess).ToReferenceWithoutVersion();

            var teaser = Cms.CreateContent<TeaserBlock>(startLink, "Spring teaser", "en");
            teaser.Heading = "Spring offers";
            teaser.Text = new XhtmlString("<p>Fresh deals for <strong>spring</strong>.</p>");
            var teaserLink = repository.Save(teaser, SaveAction.Publish, AccessLevel.NoAccess).ToReferenceWithoutVersion();

            var contact = Cms.CreateContent<ArticlePage>(startLink, "Contact", "en");
            contact.Heading = "Contact us";
            contact.MainBody = new XhtmlString("<p>Write to us any time.</p>");
            var contactLink = repository.Save(contact, SaveAction.Publish, AccessLevel.NoAccess).ToReferenceWithoutVersion();

            var about = Cms.CreateContent<ArticlePage>(startLink, "About us", "en");
            about.Heading = "About us";
            about.MainBody = new XhtmlString($"<p>We make <em>good</em> things.</p><div data-contentlink=\"{teaserLink.ID}\"></div>");
            about.Teaser = new TeaserBlock { Heading = "Who we are", Text = new XhtmlString("<p>A small team.</p>"), Link = contactLink };
            about.RelatedLinks = new LinkItemCollection { new LinkItem { Href = "/contact/", Text = "Contact", Title = "Contact us" } };
            about.ContactPage = contactLink;
            about.Facts = new List<Fact> { new Fact { Title = "Founded", Text = new XhtmlString("<p>In 1999.</p>") }, new Fact { Title = "Staff", Text = new XhtmlString("<p>Twelve people.</p>") } };
            var aboutLink = repository.Save(about, SaveAction.Publish, AccessLevel.NoAccess).ToReferenceWithoutVersion();

            var home = (StartPage)repository.Get<StartPage>(startLink).CreateWritableClone();
            home.MainContentArea = new ContentArea();
            home.MainContentArea.Items.Add(new ContentAreaItem { ContentLink = teaserLink });
            repository.Save(home, SaveAction.Publish, AccessLevel.NoAccess);

            // German: the whole tree; Swedish: the start page only.
            Translate<StartPage>(repository, startLink, "de", p => { p.Heading = "Willkommen"; p.MainBody = new XhtmlString("<p>Willkommen auf unserer Seite.</p>"); p.MainContentArea = home.MainContentArea; });
            Translate<TeaserBlock>(repository, teaserLink, "de", b => { b.Heading = "Frühlingsangebote"; b.Text = new XhtmlString("<p>Frische Angebote.</p>"); });
            Translate<ArticlePage>(repository, contactLink, "de", p => { p.Heading = "Kontakt"; p.MainBody = new XhtmlString("<p>Schreiben Sie uns.</p>"); });
            Translate<ArticlePage>(repository, aboutLink, "de", p => { p.Heading = "Über uns"; p.MainBody = new XhtmlString("<p>Wir machen gute Dinge.</p>"); });
            Translate<StartPage>(repository, startLink, "sv", p => { p.Heading = "Välkommen"; p.MainBody = new XhtmlString("<p>Välkommen till vår webbplats.</p>"); });
            return startLink;
        }

        private static void Translate<T>(IContentRepository repository, ContentReference link, string language, System.Action<T> fill) where T : IContent
        {
            var branch = repository.CreateLanguageBranch<T>(link, CultureInfo.GetCultureInfo(language));
            ((IContent)branch).Name = repository.Get<IContent>(link).Name;
            fill(branch);
            repository.Save(branch, SaveAction.Publish, AccessLevel.NoAccess);
        }
    }
}
