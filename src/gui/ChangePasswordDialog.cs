/*
 * A dialog with two masked fields for a new password. If they differ, OK warns and returns without
 * setting DialogResult, so the dialog stays open; if they match, it raises OnPasswordChange,
 * empties both fields so the next showing starts blank, and closes through the base Ok_Click.
 */
using System;
using System.Windows.Forms;

namespace gui
{
    /// <summary>
    /// Asks for a new password twice
    /// </summary>
    public class ChangePasswordDialog : OkCancelDialog
    {
        protected TextBox txtPassword, txtConfirm;

        public event PasswordEventHandler OnPasswordChange;

        public ChangePasswordDialog() : base("Change password", 130)
        {
            Label lblPassword = new Label();
            lblPassword.Text = "New password";
            txtPassword = new TextBox();
            txtPassword.PasswordChar = '*';
            Label lblConfirm = new Label();
            lblConfirm.Text = "Confirm password";
            txtConfirm = new TextBox();
            txtConfirm.PasswordChar = '*';
            AddRow(lblPassword);
            AddRow(txtPassword);
            AddRow(lblConfirm);
            AddRow(txtConfirm);
        }

        protected override void Ok_Click(object sender, EventArgs e)
        {
            if (txtPassword.Text != txtConfirm.Text)
            {
                MessageBox.Show("The passwords differ", "Failure",
                                MessageBoxButtons.OK, MessageBoxIcon.Exclamation);
                return;
            }
            // With no handler attached, a matching entry just closes the dialog.
            if (OnPasswordChange != null)
                OnPasswordChange(this, new PasswordEventArgs(txtPassword.Text));
            txtPassword.Text = txtConfirm.Text = "";
            base.Ok_Click(sender, e);
        }
    }
}
