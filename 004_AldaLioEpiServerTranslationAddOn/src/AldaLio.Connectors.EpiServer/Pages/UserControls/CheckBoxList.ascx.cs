/*
 * Shows one ListView row per CheckboxListItem, each with a name label, an ID label, a checkbox and
 * optionally a default-choice RepeaterRadioButton. BindData binds the items, and the
 * item-data-bound handler fills each row through BindItem. GetAllItems reads the rows back into
 * new item objects. Controls are found by the IDs in the constants below, so the item template
 * must use those IDs.
 */
using System.Collections.Generic;
using System.Web.UI.WebControls;

namespace AldaLio.Connectors.EpiServer.Pages.UserControls
{
    public class CheckBoxList : System.Web.UI.UserControl
    {
        /// <summary>
        /// IDs looked up in each item. FindControl returns null for an absent one, and BindItem
        /// then skips that control.
        /// </summary>
        private const string LabelName = "LabelName";
        private const string LabelId = "LabelId";
        private const string CheckboxSelected = "CheckboxSelected";
        private const string RadioButton = "RadioButton";

        protected ListView CheckboxListView;

        public string HeaderText { get; set; }
        public string TextColumnHeader { get; set; }
        public string CheckboxColumnHeader { get; set; }
        public string RadioColumnHeader { get; set; }
        public bool DisplayRadioButtons { get; set; }

        /// <summary>
        /// Bind data to the listview uses a custom list "CheckboxListItem"
        /// </summary>
        /// <param name="dataSource"></param>
        public void BindData(IEnumerable<CheckboxListItem> dataSource)
        {
            CheckboxListView.DataSource = dataSource;
            CheckboxListView.DataBind();
        }

        /// <summary>
        /// Initialize the label controls in the item
        /// </summary>
        /// <param name="item"></param>
        /// <param name="name">the displayed name</param>
        /// <param name="id">the id of the item</param>
        /// <param name="selected">set if the item is to be selected</param>
        /// <param name="radioSelected">set to select a default radio button</param>
        private void BindItem(ListViewItem item, string name, object id, bool selected, bool radioSelected)
        {
            var labelName = (Label)item.FindControl(LabelName);
            if (labelName != null)
            {
                labelName.Text = name;
            }

            var labelid = (Label)item.FindControl(LabelId);

            if (labelid != null)
            {
                // The ID must not be null. It is kept as label text and comes back as the string
                // Id in GetAllItems.
                labelid.Text = id.ToString();
            }

            var checkBox = (CheckBox)item.FindControl(CheckboxSelected);
            if (checkBox != null)
            {
                checkBox.Checked = selected;

                // Without radio buttons the method stops here, leaving the radio control as the
                // template declares it. If the checkbox is missing, this return is not reached and
                // the radio button is still shown.
                if (!DisplayRadioButtons)
                    return;

                //bind the radio button only to the checked checkbox items
                checkBox.Attributes.Add("onchange", "onCheckBoxChanged(this)");
            }

            var radBtn = (Components.RepeaterRadioButton)item.FindControl(RadioButton);
            if (radBtn == null)
                return;

            radBtn.Visible = true;
            radBtn.Checked = radioSelected;
            //alow only to change selected row
            if (!selected)
                radBtn.InputAttributes.Add("disabled", "true");
        }

        /// <summary>
        ///  Get all items data in a list
        /// </summary>
        /// <returns></returns>
        public List<CheckboxListItem> GetAllItems()
        {
            var result = new List<CheckboxListItem>();

            foreach (ListViewDataItem item in CheckboxListView.Items)
            {
                var checkBox = (CheckBox)item.FindControl(CheckboxSelected);
                var labelval = (Label)item.FindControl(LabelId);
                var labelName = (Label)item.FindControl(LabelName);

                // Rows missing either label are skipped. Rows that have both labels must also hold
                // the checkbox.
                if (labelval != null && labelName != null)
                {
                    var radBtn = (Components.RepeaterRadioButton)item.FindControl(RadioButton);

                    // FindControl also finds a hidden radio button, so a template that declares
                    // one yields CheckboxListItemWithDefaultOption objects even when
                    // DisplayRadioButtons is false.
                    result.Add(radBtn == null ? new CheckboxListItem(labelval.Text, labelName.Text, checkBox.Checked)
                        : new CheckboxListItemWithDefaultOption(labelval.Text, labelName.Text, checkBox.Checked, radBtn.Checked));
                }
            }

            return result;
        }


        protected void CheckboxlListView_OnDataBound(object sender, ListViewItemEventArgs e)
        {
            // Rows that are not data items, such as the empty or insert item, carry no
            // CheckboxListItem and are skipped.
            if (e.Item.ItemType != ListViewItemType.DataItem)
                return;

            var item = (CheckboxListItem)e.Item.DataItem;

            // A plain CheckboxListItem has no default flag, so its radio button is bound
            // unchecked.
            BindItem(e.Item, item.Name, item.Id, item.IsChecked, (item as CheckboxListItemWithDefaultOption)?.IsDefault ?? false);
        }
    }

    public class CheckboxListItem
    {
        public CheckboxListItem(string id, string name, bool isChecked)
        {
            Name = name;
            Id = id;
            IsChecked = isChecked;
        }

        public string Id { get; }
        public string Name { get; }
        public bool IsChecked { get; set; }
    }

    public class CheckboxListItemWithDefaultOption : CheckboxListItem
    {
        public CheckboxListItemWithDefaultOption(string id, string name, bool isChecked, bool isDefault) : base(id, name, isChecked)
        {
            IsDefault = isDefault;
        }

        public bool IsDefault { get; set; }
    }
}
