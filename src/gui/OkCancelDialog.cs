/*
 * Base of the dialogs here: a one-column table fills the window, and derived constructors stack
 * controls in it with AddRow above a bottom strip of buttons. Cancel carries DialogResult.Cancel
 * itself, so it closes the modal dialog with no code. OK goes through the virtual Ok_Click, which
 * sets DialogResult.OK and so closes it; a subclass can check input first and return early to keep
 * the dialog open.
 */
using System;
using System.Drawing;
using System.Windows.Forms;

namespace gui
{
    /// <summary>
    /// Modal dialog: its controls one under the other, OK and Cancel below them (Enter = OK, Esc = Cancel)
    /// </summary>
    public class OkCancelDialog : Form
    {
        protected TableLayoutPanel layout;
        protected Button btnOk, btnCancel;

        public OkCancelDialog(string title, int height)
        {
            Text = title;
            FormBorderStyle = FormBorderStyle.FixedDialog;
            MaximizeBox = false;
            MinimizeBox = false;
            ShowInTaskbar = false;
            StartPosition = FormStartPosition.CenterParent;
            ClientSize = new Size(320, height);

            layout = new TableLayoutPanel();
            layout.Dock = DockStyle.Fill;
            layout.ColumnCount = 1;
            layout.ColumnStyles.Add(new ColumnStyle(SizeType.Percent, 100));

            btnOk = new Button();
            btnOk.Text = "OK";
            btnOk.Click += Ok_Click;
            btnCancel = new Button();
            btnCancel.Text = "Cancel";
            btnCancel.DialogResult = DialogResult.Cancel;
            AcceptButton = btnOk;
            CancelButton = btnCancel;

            FlowLayoutPanel buttons = new FlowLayoutPanel();
            buttons.Dock = DockStyle.Bottom;
            // Right-to-left flow puts Cancel, added first, rightmost, with OK to its left.
            buttons.FlowDirection = FlowDirection.RightToLeft;
            buttons.AutoSize = true;
            buttons.Controls.Add(btnCancel);
            buttons.Controls.Add(btnOk);

            Controls.Add(layout);
            Controls.Add(buttons);
        }

        protected void AddRow(Control c)
        {
            c.Dock = DockStyle.Fill;
            layout.Controls.Add(c);
        }

        protected virtual void Ok_Click(object sender, EventArgs e)
        {
            DialogResult = DialogResult.OK;
        }
    }
}
