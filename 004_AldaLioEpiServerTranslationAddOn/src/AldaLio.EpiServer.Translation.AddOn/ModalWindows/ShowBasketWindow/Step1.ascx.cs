/*
 * On each page load, the control creates a new EpiTranslationDictionary and exposes it to its
 * markup through the protected TranslationDictionary property.
 */
using System;
using AldaLio.EpiServer.Translation.AddOn.Business.FrontEndTranslation;

namespace AldaLio.EpiServer.Translation.AddOn.ModalWindows.ShowBasketWindow
{
    public class Step1 : System.Web.UI.UserControl
    {
        protected ITranslationDictionary TranslationDictionary
        {
            get;
            private set;
        }
        protected void Page_Load(object sender, EventArgs e)
        {
            TranslationDictionary = new EpiTranslationDictionary();
        }
    }
}
