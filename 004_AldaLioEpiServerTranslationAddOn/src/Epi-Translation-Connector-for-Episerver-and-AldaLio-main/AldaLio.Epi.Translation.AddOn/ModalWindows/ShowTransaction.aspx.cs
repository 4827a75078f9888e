using System;
using System.Threading.Tasks;
using System.Web;
using System.Web.UI;
using System.Web.UI.HtmlControls;
using System.Web.UI.WebControls;
using AldaLio.Connectors.Core;
using AldaLio.Connectors.Core.Basket;
using AldaLio.Connectors.Core.Commands;
using AldaLio.Connectors.Core.Exceptions;
using AldaLio.EpiServer.Translation.AddOn.Business.FrontEndTranslation;
using AldaLio.EpiServer.Translation.AddOn.ModalWindows.Components;
using AldaLio.EpiServer.Translation.AddOn.Repository;
using EPiServer.ServiceLocation;

namespace AldaLio.EpiServer.Translation.AddOn.ModalWindows
{
    public class ShowTransaction : Page
    {
        protected HtmlHead Head1;
        protected Head Head;
        protected HtmlForm form1;
        protected Header Header;
        protected HtmlGenericControl step2;
        protected Button btnOkHidden;

        protected int BasketLimit { get; private set; }
        protected int AlreadyAdded { get; private set; }
        protected ITranslationDictionary TranslationDictionary { get; private set; }

        protected void Page_Load(object sender, EventArgs e)
        {
            if (!IsPostBack)
            {
                btnOkHidden.DataBind();
                TranslationDictionary = new EpiTranslationDictionary();
                try
                {
                    BasketLimit = new EpiTranslationSettingsManager().GetMiscellaneousSettings().MaximumBasketItems;
                }
                catch (Exception)
                {
                    BasketLimit = -1;
                }
                var basket = Basket.GetCurrentBasket(new EpiUserManager(), new EpiBasketRepository());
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
            var contentRepository = new EpiContentRepository(ServiceLocator.Current.GetInstance<EPiServer.IContentLoader>(), ServiceLocator.Current.GetInstance<EPiServer.Core.IContentVersionRepository>());
            var tempBasket = TemporaryBasketManager.GetTemporaryBasket(new EpiUserManager());
            var basket = Basket.GetCurrentBasket(new EpiUserManager(), new EpiBasketRepository());
            var apiManager = ApiManager.CreateApiManager(new EpiTranslationSettingsManager(), new EpiserverEnvironment());

            if (apiManager == null)
            {
                throw new ConnectorNotConfiguredException();
            }

            var basketCommitCommand = new BasketCommitCommand(apiManager, new EpiItemManager(contentRepository));
            Task.Run(async () => { await basketCommitCommand.ExecuteAsync(tempBasket, basket); });
        }
    }
}
