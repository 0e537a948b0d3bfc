/*
 * Defines the callback shape for handlers that receive a sender and DateTimeEventArgs.
 */
namespace gui
{
    public delegate void DateTimeEventHandler(object sender, DateTimeEventArgs e);
}
