/*
 * Defines a handler taking a sender and one integer channel id directly, with no event-args
 * object.
 */
namespace gui
{
    public delegate void SubscribeChannelHandler(object sender, int channelId);
}
