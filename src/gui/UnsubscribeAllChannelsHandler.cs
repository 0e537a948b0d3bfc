/*
 * Defines a handler whose only parameter is the sender, so it carries no event data.
 */
namespace gui
{
    public delegate void UnsubscribeAllChannelsHandler(object sender);
}
