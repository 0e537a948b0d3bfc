/*
 * Defines a handler taking a sender and a generic list of integer channel ids.
 */
using System.Collections.Generic;
namespace gui
{
    public delegate void SubscribeChannelsHandler(object sender, List<int> channelIds);
}
