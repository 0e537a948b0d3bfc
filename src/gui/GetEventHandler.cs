/*
 * Defines the callback shape for handlers that receive a sender and GetEventArgs.
 */
namespace gui
{
    public delegate void GetEventHandler(object sender, GetEventArgs e);
}
