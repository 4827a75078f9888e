/*
 * Backs a modal that reports how many items the current user's basket already holds and commits
 * the temporary basket when the add handler fires. The count is read on the first request, and the
 * header tagline is translated on every render.
 */
using System;
using System.Threading.Tasks;
using System.Web;
using System.Web.UI;
using System.Web.UI.HtmlControls;
using System.Web.UI.WebControls;
using AldaLio.Connectors.Core;
using AldaLio.Connectors.Core.Services.Basket;
using AldaLio.Connectors.Core.Commands;
using AldaLio.Connectors.Core.Exceptions;
using AldaLio.Connectors.EpiServer.Business.FrontEndTranslation;
using AldaLio.Connectors.EpiServer.ModalWindows.Components;
using AldaLio.Connectors.EpiServer.Repository;
using AldaLio.Connectors.EpiServer.Services;
using EPiServer.ServiceLocation;

namespace AldaLio.Connectors.EpiServer.ModalWindows
{
    public class ShowTransaction : Page
    {
        protected HtmlHead Head1;
        protected Head Head;
        protected HtmlForm form1;
        protected Header Header;
        protected HtmlGenericControl step2;
        protected Button btnOkHidden;

        protected int AlreadyAdded { get; private set; }
        protected ITranslationDictionary TranslationDictionary { get; private set; }

        protected void Page_Load(object sender, EventArgs e)
        {
            if (!IsPostBack)
            {
                btnOkHidden.DataBind();
                // Created only on the first request, which is why OnPreRender builds its own
                // instance for postbacks.
                TranslationDictionary = new EpiTranslationDictionary();
                var basket = CurrentUserBasketRepositoryFactory.Create().GetBasket();
                // AlreadyAdded is not persisted, so it holds the count on the first request and is
                // 0 on postbacks.
                AlreadyAdded = basket.Items.Count;
            }
        }

        protected override void OnPreRender(EventArgs e)
        {
            TranslationDictionary = new EpiTranslationDictionary();
            Header.TagLine = TranslationDictionary.Lookup(TranslationDictionaryDomain.ShowTransaction, "title");
            base.OnPreRender(e);
        }

        protected void OnAddCloseWindow(object sender, EventArgs e)
        {
            // The empty ExcludedItemIds array excludes no item ID from the commit.
            new EpiserverPureDiWebServiceFactory().CreateTemporaryBasketService()
                .CommitTemporaryBasket(new CommitTemporaryBasketRequest { ExcludedItemIds = new string[0] });
        }
    }
}
