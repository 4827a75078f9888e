/*
 * Basket window step control that creates a new EpiTranslationDictionary on each page load and
 * exposes it through a protected property to the control's markup.
 */
namespace AldaLio.Connectors.EpiServer.ModalWindows.ShowBasketWindow
{
    using System;
    using System.Web.UI;

    using AldaLio.Connectors.EpiServer.Business.FrontEndTranslation;

    public partial class Step1 : UserControl
    {
        protected ITranslationDictionary TranslationDictionary { get; private set; }

        protected void Page_Load(object sender, EventArgs e)
        {
            this.TranslationDictionary = new EpiTranslationDictionary();
        }
    }
}
