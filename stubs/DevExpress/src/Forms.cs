// Stand-in for the DevExpress form, panels, buttons, labels, picture and message box (namespace
// DevExpress.XtraEditors) that the setup wizard uses: each is its plain Windows Forms
// counterpart with only the members the wizard calls.
using System.Drawing;
using System.Windows.Forms;
using DevExpress.Utils;
using DevExpress.XtraEditors.Controls;

namespace DevExpress.XtraEditors
{
    public enum LabelAutoSizeMode
    {
        Default,
        Vertical
    }

    public class XtraForm : Form
    {
        public XtraForm()
        {
            IconOptions = new FormIconOptions(this);
        }

        public FormIconOptions IconOptions { get; private set; }
    }

    public class FormIconOptions
    {
        private readonly Form owner;

        public FormIconOptions(Form owner)
        {
            this.owner = owner;
        }

        public Icon Icon
        {
            get { return owner.Icon; }
            set { owner.Icon = value; }
        }
    }

    public class PanelControl : Panel
    {
        private BorderStyles borderStyle;

        public PanelControl()
        {
            Appearance = new AppearanceObject(this);
            BorderStyle = BorderStyles.Default;
        }

        public AppearanceObject Appearance { get; private set; }

        public new BorderStyles BorderStyle
        {
            get { return borderStyle; }
            set
            {
                borderStyle = value;
                base.BorderStyle = value == BorderStyles.NoBorder ? System.Windows.Forms.BorderStyle.None : System.Windows.Forms.BorderStyle.FixedSingle;
            }
        }
    }

    public class GroupControl : GroupBox
    {
        public GroupControl()
        {
            AppearanceCaption = new AppearanceObject(this);
        }

        /// <summary>
        /// The caption of a GroupBox takes the box's own font and colours.
        /// </summary>
        public AppearanceObject AppearanceCaption { get; private set; }
    }

    public class SimpleButton : Button
    {
        public SimpleButton()
        {
            Appearance = new AppearanceObject(this);
        }

        public AppearanceObject Appearance { get; private set; }
    }

    /// <summary>
    /// Sizes itself to its text, as the wizard's labels expect; with Vertical it keeps the width
    /// it is given and wraps the text.
    /// </summary>
    public class LabelControl : Label
    {
        private LabelAutoSizeMode autoSizeMode;

        public LabelControl()
        {
            Appearance = new AppearanceObject(this);
            AutoSize = true;
        }

        public AppearanceObject Appearance { get; private set; }

        public LabelAutoSizeMode AutoSizeMode
        {
            get { return autoSizeMode; }
            set
            {
                autoSizeMode = value;
                AutoSize = value != LabelAutoSizeMode.Vertical;
            }
        }
    }

    public class PictureEdit : PictureBox
    {
        public PictureEdit()
        {
            Properties = new PictureEditProperties(this);
        }

        public PictureEditProperties Properties { get; private set; }

        public object EditValue
        {
            get { return Image; }
            set { Image = value as Image; }
        }
    }

    public class PictureEditProperties
    {
        private readonly PictureBox owner;
        private BorderStyles borderStyle;
        private PictureSizeMode sizeMode;

        public PictureEditProperties(PictureBox owner)
        {
            this.owner = owner;
        }

        public BorderStyles BorderStyle
        {
            get { return borderStyle; }
            set
            {
                borderStyle = value;
                owner.BorderStyle = value == BorderStyles.NoBorder ? System.Windows.Forms.BorderStyle.None : System.Windows.Forms.BorderStyle.FixedSingle;
            }
        }

        public CameraMenuItemVisibility ShowCameraMenuItem { get; set; }

        /// <summary>
        /// Squeeze shrinks a larger picture to fit, keeping its proportions.
        /// </summary>
        public PictureSizeMode SizeMode
        {
            get { return sizeMode; }
            set
            {
                sizeMode = value;
                // Every SizeMode value becomes Zoom here, which also enlarges a smaller picture;
                // DevExpress Squeeze shows a picture that already fits at its own size.
                owner.SizeMode = PictureBoxSizeMode.Zoom;
            }
        }
    }

    public static class XtraMessageBox
    {
        /// <summary>
        /// Shows the text in a small dialog and waits for OK, the only button the wizard asks for;
        /// the text stays readable as the dialog's label.
        /// </summary>
        public static DialogResult Show(string text, string caption, MessageBoxButtons buttons, MessageBoxIcon icon)
        {
            using (Form dialog = new Form())
            {
                dialog.Text = caption;
                dialog.FormBorderStyle = FormBorderStyle.FixedDialog;
                dialog.StartPosition = FormStartPosition.CenterScreen;
                dialog.MinimizeBox = false;
                dialog.MaximizeBox = false;
                dialog.ShowInTaskbar = false;

                int left = 16;
                // MessageBoxIcon.Question gets no picture in this stub, while XtraMessageBox shows
                // the question icon.
                Icon shownIcon = icon == MessageBoxIcon.Warning ? SystemIcons.Warning : (icon == MessageBoxIcon.Error ? SystemIcons.Error : (icon == MessageBoxIcon.Information ? SystemIcons.Information : null));
                if (shownIcon != null)
                {
                    dialog.Controls.Add(new PictureBox { Image = shownIcon.ToBitmap(), Left = 16, Top = 16, Width = 32, Height = 32 });
                    left = 60;
                }

                Label label = new Label { Text = text, Left = left, Top = 20 };
                label.Size = label.GetPreferredSize(new Size(420, 0));
                dialog.Controls.Add(label);

                // The buttons argument is ignored and only OK is added, whereas XtraMessageBox
                // shows the buttons it is asked for, such as Yes and No.
                Button ok = new Button { Text = "OK", DialogResult = DialogResult.OK, Width = 88, Height = 28 };
                dialog.ClientSize = new Size(System.Math.Max(label.Right + 16, 240), System.Math.Max(label.Bottom, 48) + 56);
                ok.Left = dialog.ClientSize.Width - ok.Width - 16;
                ok.Top = dialog.ClientSize.Height - ok.Height - 14;
                dialog.Controls.Add(ok);
                dialog.AcceptButton = ok;
                return dialog.ShowDialog(Form.ActiveForm);
            }
        }
    }
}
