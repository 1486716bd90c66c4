using System.Drawing;
using System.Windows.Forms;

namespace Melvevan.WS.ControlLib
{
    /// <summary>
    /// The text-entry dialog of the arrow and text tools; the caller reads textBoxText after OK.
    /// </summary>
    public class DrawMarkerEdit : Form
    {
        public TextBox textBoxText;

        public DrawMarkerEdit()
        {
            textBoxText = new TextBox { Location = new Point(10, 10), Width = 240 };
            Button buttonOK = new Button { Text = "OK", DialogResult = DialogResult.OK, Location = new Point(94, 40) };
            Button buttonCancel = new Button { Text = "Cancel", DialogResult = DialogResult.Cancel, Location = new Point(175, 40) };

            Text = "Text";
            ClientSize = new Size(260, 72);
            FormBorderStyle = FormBorderStyle.FixedDialog;
            StartPosition = FormStartPosition.CenterParent;
            MaximizeBox = false;
            MinimizeBox = false;
            ShowInTaskbar = false;
            AcceptButton = buttonOK;
            CancelButton = buttonCancel;
            Controls.AddRange(new Control[] { textBoxText, buttonOK, buttonCancel });
        }

        /// <summary>
        /// True when the dialog is closed with OK, false otherwise.
        /// </summary>
        public new bool? ShowDialog()
        {
            return base.ShowDialog() == DialogResult.OK;
        }
    }
}
