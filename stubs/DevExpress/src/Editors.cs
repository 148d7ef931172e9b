// Stand-in for the DevExpress editors (namespace DevExpress.XtraEditors) that the setup wizard
// uses: text box, combo box, look-up list, check box and checked drop-down list, each on its
// plain Windows Forms counterpart with only the members the wizard calls. As the wizard expects,
// setting EditValue or Text in code raises the change events, binding a table picks no row, and
// the select-all entry is not one of Items.
using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using DevExpress.Utils;
using DevExpress.XtraEditors.Controls;

namespace DevExpress.XtraEditors
{
    public class TextEdit : TextBox
    {
        public TextEdit()
        {
            Properties = new TextEditProperties(this);
        }

        public TextEditProperties Properties { get; private set; }
    }

    public class TextEditProperties
    {
        private readonly TextBox owner;

        public TextEditProperties(TextBox owner)
        {
            this.owner = owner;
        }

        public bool ReadOnly
        {
            get { return owner.ReadOnly; }
            set { owner.ReadOnly = value; }
        }
    }

    /// <summary>
    /// A combo box the user may also type into; setting Text to one of the items selects it.
    /// </summary>
    public class ComboBoxEdit : ComboBox
    {
        public ComboBoxEdit()
        {
            Properties = new ComboBoxEditProperties(this);
        }

        public ComboBoxEditProperties Properties { get; private set; }
    }

    public class ComboBoxEditProperties
    {
        private readonly ComboBox owner;

        public ComboBoxEditProperties(ComboBox owner)
        {
            this.owner = owner;
        }

        public ComboBox.ObjectCollection Items
        {
            get { return owner.Items; }
        }

        public TextEditStyles TextEditStyle { get; set; }
    }

    /// <summary>
    /// A list of the rows of a table: EditValue is the ValueMember of the chosen row.
    /// </summary>
    public class LookUpEdit : ComboBox
    {
        private object editValue;
        private bool showing;

        public LookUpEdit()
        {
            DropDownStyle = ComboBoxStyle.DropDownList;
            Properties = new LookUpEditProperties(this);
        }

        public LookUpEditProperties Properties { get; private set; }

        public event EventHandler EditValueChanged;

        public object EditValue
        {
            get { return editValue; }
            set
            {
                editValue = value;
                ShowEditValue();
                if (EditValueChanged != null)
                {
                    EditValueChanged(this, EventArgs.Empty);
                }
            }
        }

        /// <summary>
        /// The row (a DataRowView for a bound table) whose value is EditValue, or null.
        /// </summary>
        public object GetSelectedDataRow()
        {
            return SelectedIndex >= 0 ? SelectedItem : null;
        }

        /// <summary>
        /// Lists the rows without data binding, whose current row would pick the first one.
        /// </summary>
        internal void Bind()
        {
            showing = true;
            Items.Clear();
            DisplayMember = Properties.DisplayMember ?? string.Empty;
            IListSource listSource = Properties.DataSource as IListSource;
            IEnumerable rows = listSource != null ? listSource.GetList() : Properties.DataSource as IEnumerable;
            if (rows != null)
            {
                foreach (object row in rows)
                {
                    Items.Add(row);
                }
            }
            showing = false;
            ShowEditValue();
        }

        private void ShowEditValue()
        {
            int index = -1;
            for (int i = 0; i < Items.Count && editValue != null; i++)
            {
                if (Equals(FilterItemOnProperty(Items[i], Properties.ValueMember), editValue))
                {
                    index = i;
                    break;
                }
            }

            showing = true;
            SelectedIndex = index;
            showing = false;
        }

        protected override void OnSelectedIndexChanged(EventArgs e)
        {
            base.OnSelectedIndexChanged(e);
            // A row picked by the user becomes the edit value.
            if (!showing && SelectedIndex >= 0)
            {
                EditValue = FilterItemOnProperty(SelectedItem, Properties.ValueMember);
            }
        }
    }

    public class LookUpEditProperties
    {
        private readonly LookUpEdit owner;
        private object dataSource;
        private string displayMember;
        private string valueMember;

        public LookUpEditProperties(LookUpEdit owner)
        {
            this.owner = owner;
            Columns = new List<LookUpColumnInfo>();
        }

        public object DataSource
        {
            get { return dataSource; }
            set
            {
                dataSource = value;
                owner.Bind();
            }
        }

        public string DisplayMember
        {
            get { return displayMember; }
            set
            {
                displayMember = value;
                owner.Bind();
            }
        }

        public string ValueMember
        {
            get { return valueMember; }
            set
            {
                valueMember = value;
                owner.Bind();
            }
        }

        /// <summary>
        /// The list shows the DisplayMember column only; the columns are kept.
        /// </summary>
        public List<LookUpColumnInfo> Columns { get; private set; }

        public string NullText { get; set; }
        public TextEditStyles TextEditStyle { get; set; }
        public SearchMode SearchMode { get; set; }
        public int PopupWidth { get; set; }
        public BestFitMode BestFitMode { get; set; }
    }

    public class CheckEdit : CheckBox
    {
        public CheckEdit()
        {
            // Drawn over its container's background and border, like the edges it stands in for.
            BackColor = Color.Transparent;
            Properties = new CheckEditProperties(this);
        }

        public CheckEditProperties Properties { get; private set; }

        public Size CalcBestSize()
        {
            return GetPreferredSize(Size.Empty);
        }
    }

    public class CheckEditProperties
    {
        private readonly CheckBox owner;

        public CheckEditProperties(CheckBox owner)
        {
            this.owner = owner;
            Appearance = new AppearanceObject(owner);
        }

        public string Caption
        {
            get { return owner.Text; }
            set { owner.Text = value; }
        }

        public AppearanceObject Appearance { get; private set; }
    }

    /// <summary>
    /// A read-only text box showing the checked values; a click opens the checked list, headed
    /// by the select-all entry when it is visible.
    /// </summary>
    public class CheckedComboBoxEdit : TextBox
    {
        public CheckedComboBoxEdit()
        {
            ReadOnly = true;
            Properties = new CheckedComboBoxEditProperties();
        }

        public CheckedComboBoxEditProperties Properties { get; private set; }

        /// <summary>
        /// Checks the items whose values are in the SeparatorChar-separated text and unchecks
        /// the rest.
        /// </summary>
        public void SetEditValue(object value)
        {
            string[] values = Convert.ToString(value).Split(Properties.SeparatorChar).Select(item => item.Trim()).ToArray();
            foreach (CheckedListBoxItem item in Properties.Items)
            {
                item.CheckState = values.Contains(Convert.ToString(item.Value)) ? CheckState.Checked : CheckState.Unchecked;
            }
            ShowCheckedValues();
        }

        private void ShowCheckedValues()
        {
            string[] values = Properties.Items.Where(item => item.CheckState == CheckState.Checked).Select(item => Convert.ToString(item.Value)).ToArray();
            Text = values.Length == 0 ? Properties.NullText : string.Join(Properties.SeparatorChar + " ", values);
        }

        protected override void OnClick(EventArgs e)
        {
            base.OnClick(e);
            int first = Properties.SelectAllItemVisible ? 1 : 0;
            CheckedListBox list = new CheckedListBox { CheckOnClick = true, Width = Width, Height = 160 };
            if (first == 1)
            {
                list.Items.Add(Properties.SelectAllItemCaption, Properties.Items.Count > 0 && Properties.Items.All(item => item.CheckState == CheckState.Checked));
            }
            foreach (CheckedListBoxItem item in Properties.Items)
            {
                list.Items.Add(item, item.CheckState == CheckState.Checked);
            }
            list.ItemCheck += (s, a) =>
            {
                // Ticking the select-all entry ticks or unticks every item.
                if (first == 1 && a.Index == 0)
                {
                    for (int i = 1; i < list.Items.Count; i++)
                    {
                        list.SetItemCheckState(i, a.NewValue);
                    }
                }
            };

            ToolStripDropDown popup = new ToolStripDropDown();
            popup.Items.Add(new ToolStripControlHost(list));
            popup.Closed += (s, a) =>
            {
                for (int i = first; i < list.Items.Count; i++)
                {
                    Properties.Items[i - first].CheckState = list.GetItemCheckState(i);
                }
                ShowCheckedValues();
            };
            popup.Show(this, 0, Height);
        }
    }

    public class CheckedComboBoxEditProperties
    {
        public CheckedComboBoxEditProperties()
        {
            Items = new List<CheckedListBoxItem>();
        }

        public List<CheckedListBoxItem> Items { get; private set; }
        public bool SelectAllItemVisible { get; set; }
        public string SelectAllItemCaption { get; set; }
        public char SeparatorChar { get; set; }
        public string NullText { get; set; }
    }
}
