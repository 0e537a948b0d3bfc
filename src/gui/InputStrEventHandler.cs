/*
 * Defines the callback shape for handlers that receive a sender and InputStrEventArgs.
 */
namespace gui
{
    public delegate void InputStrEventHandler(object sender, InputStrEventArgs e);
}
