// Stand-in for the DevExpress editor settings and list items (namespace
// DevExpress.XtraEditors.Controls) that the setup wizard names: only the members it uses.
using System.Windows.Forms;

namespace DevExpress.XtraEditors.Controls
{
    public enum BorderStyles
    {
        Default,
        NoBorder,
        Simple
    }

    public enum TextEditStyles
    {
        Standard
    }

    public enum SearchMode
    {
        AutoComplete
    }

    public enum BestFitMode
    {
        BestFitResizePopup
    }

    public enum CameraMenuItemVisibility
    {
        Auto
    }

    public enum PictureSizeMode
    {
        Squeeze
    }

    /// <summary>
    /// A column of a look-up list: field, caption and width.
    /// </summary>
    public class LookUpColumnInfo
    {
        public LookUpColumnInfo(string fieldName, string caption, int width)
        {
            FieldName = fieldName;
            Caption = caption;
            Width = width;
        }

        public string FieldName { get; private set; }
        public string Caption { get; private set; }
        public int Width { get; private set; }
    }

    /// <summary>
    /// An entry of a checked drop-down list: its value, the text shown and its check state.
    /// </summary>
    public class CheckedListBoxItem
    {
        public CheckedListBoxItem(object value, string description, CheckState checkState, bool enabled)
        {
            Value = value;
            Description = description;
            CheckState = checkState;
            Enabled = enabled;
        }

        public object Value { get; private set; }
        public string Description { get; private set; }
        public CheckState CheckState { get; set; }
        public bool Enabled { get; private set; }

        public override string ToString()
        {
            return Description;
        }
    }
}
