/*
 * A modal text prompt with caption, entry box and hint stacked by OkCancelDialog. ShowInput loads
 * the caption and current value and raises OnInputReady with the text as typed, only on OK; the
 * text is not checked here. A hint set by SetHint stays until set again.
 */
using System.Windows.Forms;
using gui;

namespace nir
{
    /// <summary>
    /// Asks for a new value as text
    /// </summary>
    public class InputDialog : OkCancelDialog
    {
        protected Label lblCaption, lblHint;
        protected TextBox txtValue;

        public event InputStrEventHandler OnInputReady;

        public InputDialog() : base("Change value", 110)
        {
            lblCaption = new Label();
            txtValue = new TextBox();
            lblHint = new Label();
            AddRow(lblCaption);
            AddRow(txtValue);
            AddRow(lblHint);
        }

        public void SetHint(string hint)
        {
            lblHint.Text = hint;
        }

        public void ShowInput(Form owner, string caption, string value)
        {
            lblCaption.Text = caption;
            txtValue.Text = value;
            // Selecting the whole value lets typing replace it at once.
            txtValue.SelectAll();
            if (ShowDialog(owner) == DialogResult.OK && OnInputReady != null)
                OnInputReady(this, new InputStrEventArgs(txtValue.Text));
        }
    }
}
