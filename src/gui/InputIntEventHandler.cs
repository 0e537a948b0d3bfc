/*
 * Defines the callback shape for handlers that receive a sender and InputIntEventArgs.
 */
namespace gui
{
    public delegate void InputIntEventHandler(object sender, InputIntEventArgs e);
}
