/*
 * Renders a radio button whose name joins its GroupName with the client ID of an enclosing naming
 * container. This lets buttons in separate items of a data-bound list form one browser group, so
 * only one can be picked. The same name is used to read the posted value back, and Value
 * identifies which button was chosen. Output is a span around a bare input with no label text.
 */
using System;
using System.Collections.Specialized;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;

namespace AldaLio.Connectors.EpiServer.Pages.Components
{
    public class RepeaterRadioButton : RadioButton, IPostBackDataHandler
    {
        private string Value
        {
            get
            {
                // The posted value is the UniqueID alone, or the UniqueID plus "_" and the value
                // attribute when one is set.
                var value = Attributes["value"];
                if (value == null)
                    value = UniqueID;
                else
                    value = UniqueID + "_" + value;

                return value;
            }
        }

        private string MyGroupName
        {
            get
            {
                // Uses the container above the button's own naming container when there is one.
                // For example, GroupName "Default" and container client ID "Main_List" give
                // "DefaultMain_List".
                return GroupName + (NamingContainer.NamingContainer ?? NamingContainer).ClientID;
            }
        }

        protected override void Render(HtmlTextWriter output)
        {
            RenderInputTag(output);
        }

        // Render the radio button.
        private void RenderInputTag(HtmlTextWriter htw)
        {
            // Add the styles from style object.
            foreach (string key in Style.Keys)
            {
                // Style goes on the wrapping span, while InputAttributes go on the input. Other
                // Attributes entries are not rendered, apart from onclick.
                htw.AddStyleAttribute(key, Style[key]);
            }
            htw.RenderBeginTag(HtmlTextWriterTag.Span);

            // Add the attributes.
            foreach (string key in InputAttributes.Keys)
            {
                htw.AddAttribute(key, InputAttributes[key]);
            }
            htw.AddAttribute(HtmlTextWriterAttribute.Id, ClientID);
            htw.AddAttribute(HtmlTextWriterAttribute.Type, "radio");
            htw.AddAttribute(HtmlTextWriterAttribute.Name, MyGroupName);
            htw.AddAttribute(HtmlTextWriterAttribute.Value, Value);

            if (Checked)
            {
                htw.AddAttribute(HtmlTextWriterAttribute.Checked, "checked");
            }

            if (!Enabled)
            {
                htw.AddAttribute(HtmlTextWriterAttribute.Disabled, "disabled");
            }

            // Add the onclick JavaScript, if appropriate.
            String onclickValue = Attributes["onclick"];
            if (AutoPostBack)
            {
                // With AutoPostBack, an existing onclick value is dropped and only the postback
                // call is written.
                if (onclickValue != null)
                {
                    onclickValue = String.Empty;
                }
                onclickValue += Page.GetPostBackClientEvent(this, String.Empty);
                htw.AddAttribute(HtmlTextWriterAttribute.Onclick, onclickValue);
                htw.AddAttribute("language", "javascript");
            }
            else
            {
                if (onclickValue != null)
                {
                    htw.AddAttribute(HtmlTextWriterAttribute.Onclick, onclickValue);
                }
            }

            // Add the access key if set.
            if (AccessKey.Length > 0)
            {
                htw.AddAttribute(HtmlTextWriterAttribute.Accesskey, AccessKey);
            }

            // Add the tab index if set.
            if (TabIndex != 0)
            {
                htw.AddAttribute(HtmlTextWriterAttribute.Tabindex,
                    TabIndex.ToString(System.Globalization.NumberFormatInfo.InvariantInfo));
            }

            // Render the radio button.
            htw.RenderBeginTag(HtmlTextWriterTag.Input);

            // Complete the rendering of the radio button.
            htw.RenderEndTag();
            htw.RenderEndTag(); // End span tag;
        }

        /// <summary>
        /// Re-implementing IPostBackDataHandler makes these explicit members replace the
        /// RadioButton ones for calls through the interface.
        /// </summary>
        void IPostBackDataHandler.RaisePostDataChangedEvent()
        {
            this.OnCheckedChanged(EventArgs.Empty);
        }

        bool IPostBackDataHandler.LoadPostData(string postDataKey, NameValueCollection postCollection)
        {
            bool checkedChanged = false;

            string data = postCollection[MyGroupName];

            // The browser posts only the checked button of a group under the shared name, so a
            // match with Value means this button was selected.
            if (data != null && data == this.Value)
            {
                if (!this.Checked)
                {
                    Checked = true;
                    checkedChanged = true;
                }
            }
            else
            {
                if (this.Checked)
                    Checked = false;
            }

            // Returns true only on a change from unchecked to checked, so CheckedChanged is raised
            // for the newly chosen button and not for the one that was cleared.
            return checkedChanged;
        }
    }
}
