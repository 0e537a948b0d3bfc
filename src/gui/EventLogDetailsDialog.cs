/*
 * A resizable, non-modal text window for event details. ShowDetails replaces title and text on
 * each call and shows the window only while it is hidden, so a later call updates an open window
 * in place. A close by the user, from the button or the title bar, is turned into a hide so the
 * same instance can be reused; closes for other reasons, such as the application exiting, go
 * through.
 */
using System;
using System.Drawing;
using System.Windows.Forms;

namespace gui
{
    /// <summary>
    /// Shows the state at an event; closing hides it, so it can be shown again
    /// </summary>
    public class EventLogDetailsDialog : Form
    {
        protected TextBox txtDetails;
        protected Button btnClose;

        public EventLogDetailsDialog()
        {
            ClientSize = new Size(400, 300);
            ShowInTaskbar = false;
            MinimizeBox = false;
            StartPosition = FormStartPosition.CenterParent;

            txtDetails = new TextBox();
            txtDetails.Dock = DockStyle.Fill;
            txtDetails.Multiline = true;
            txtDetails.ReadOnly = true;
            txtDetails.ScrollBars = ScrollBars.Vertical;

            btnClose = new Button();
            btnClose.Dock = DockStyle.Bottom;
            btnClose.Text = "Close";
            btnClose.Click += Button_Close_Click;
            // Esc presses this button too, and its Close becomes a hide below.
            CancelButton = btnClose;

            Controls.Add(txtDetails);
            Controls.Add(btnClose);
        }

        public void ShowDetails(Form owner, string title, string details)
        {
            Text = title;
            txtDetails.Text = details;
            if (!Visible)
                Show(owner);
        }

        protected void Button_Close_Click(object sender, EventArgs e)
        {
            Close();
        }

        protected override void OnFormClosing(FormClosingEventArgs e)
        {
            base.OnFormClosing(e);
            if (e.CloseReason == CloseReason.UserClosing)
            {
                e.Cancel = true;
                Hide();
            }
        }
    }
}
