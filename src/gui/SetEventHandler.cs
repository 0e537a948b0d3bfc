/*
 * Defines the callback shape for handlers that receive a sender and SetEventArgs.
 */
namespace gui
{
    public delegate void SetEventHandler(object sender, SetEventArgs e);
}
