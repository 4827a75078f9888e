namespace AldaLio.EpiServer.Translation.AddOn.ModalWindows.ShowBasketWindow
{
    public partial class ShowBasket
    {
        protected global::System.Web.UI.HtmlControls.HtmlHead Head1;

        protected global::AldaLio.EpiServer.Translation.AddOn.ModalWindows.Components.Head Head;

        protected global::System.Web.UI.HtmlControls.HtmlForm form1;

        protected global::AldaLio.EpiServer.Translation.AddOn.ModalWindows.Components.Header Header;

        protected global::System.Web.UI.HtmlControls.HtmlGenericControl tabstep1;

        protected global::System.Web.UI.HtmlControls.HtmlGenericControl tabstep2;

        protected global::System.Web.UI.HtmlControls.HtmlGenericControl tabstep3;

        protected global::System.Web.UI.HtmlControls.HtmlGenericControl tabstep4;

        protected global::System.Web.UI.HtmlControls.HtmlGenericControl tabstep5;

        protected global::System.Web.UI.HtmlControls.HtmlGenericControl step1;

        protected Step1 ucStep1;

        protected global::System.Web.UI.HtmlControls.HtmlGenericControl step2;

        protected global::System.Web.UI.WebControls.CheckBox cblSourceLanguage;

        protected RequiredFieldValidatorForCheckBoxLists valTargetLanguagesError;

        protected global::System.Web.UI.WebControls.CheckBoxList cblTargetLanguages;

        protected global::System.Web.UI.HtmlControls.HtmlGenericControl step3;

        protected global::System.Web.UI.WebControls.DropDownList ddlProduct;

        protected global::System.Web.UI.WebControls.TextBox tbProjectName;

        protected global::System.Web.UI.WebControls.DropDownList ddlTerminology;

        protected global::System.Web.UI.WebControls.DropDownList ddlWorkarea;

        protected global::System.Web.UI.WebControls.TextBox tbPoReference;

        protected global::System.Web.UI.WebControls.DropDownList ddlAccount;

        protected global::System.Web.UI.WebControls.TextBox tbDeliveryDate;

        protected global::System.Web.UI.WebControls.TextBox tbBriefing;

        protected global::System.Web.UI.HtmlControls.HtmlGenericControl step4;

        protected global::System.Web.UI.WebControls.Label lblValidatedDocuments;

        protected global::System.Web.UI.WebControls.Label lblWordCount;

        protected global::System.Web.UI.WebControls.Label lblSource;

        protected global::System.Web.UI.WebControls.Label lblTarget;

        protected global::System.Web.UI.WebControls.Label lblItemCount;

        protected global::System.Web.UI.WebControls.Label lblItemPaths;

        protected global::System.Web.UI.HtmlControls.HtmlGenericControl step5;

        protected global::System.Web.UI.WebControls.Button btnBack;

        protected global::System.Web.UI.WebControls.Button btnNext;

        protected global::System.Web.UI.WebControls.Button btnFinish;

        protected global::System.Web.UI.WebControls.Button btnCancel;
    }
}
