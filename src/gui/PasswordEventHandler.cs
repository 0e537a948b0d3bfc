/*
 * Defines the callback shape for handlers that receive a sender and PasswordEventArgs.
 */
namespace gui
{
    public delegate void PasswordEventHandler(object sender, PasswordEventArgs e);
}
