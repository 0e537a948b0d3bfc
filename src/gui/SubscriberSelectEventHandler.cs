/*
 * Defines the callback shape for handlers that receive a sender and SubscriberSelectEventArgs.
 */
namespace gui
{
    public delegate void SubscriberSelectEventHandler(object sender, SubscriberSelectEventArgs e);
}
