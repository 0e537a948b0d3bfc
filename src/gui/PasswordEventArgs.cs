/*
 * Carries the password entered in ChangePasswordDialog to its OnPasswordChange handlers.
 */
using System;

namespace gui
{
    public class PasswordEventArgs : EventArgs
    {
        public string Password;

        public PasswordEventArgs(string password)
        {
            Password = password;
        }
    }
}
