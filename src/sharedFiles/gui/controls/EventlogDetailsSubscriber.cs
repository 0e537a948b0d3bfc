/*
 * Fetches and shows the device state at a chosen event. ShowDetails writes the event's seconds,
 * roll count and cause through raise_OnSet on this subscriber's channel and arms dialogOpen. The
 * next good reply in SubscriberEvent is decoded once: each matching subscriber of subscriberPage
 * formats its part, and the combined text appears in detailsDialog.
 */
using System.Windows.Forms;

namespace gui
{
    public class EventlogDetailsSubscriber : Subscriber
    {
            protected EventLogDetailsDialog detailsDialog;
            protected SubscriberPage subscriberPage;
            protected string titleString;
            /// <summary>
            /// True between a request and its reply; replies that arrive without a pending request
            /// are dropped.
            /// </summary>
            protected bool dialogOpen;
            protected string component;
            /// <summary>
            /// The event whose details were requested; its text heads the dialog.
            /// </summary>
            protected EventlogItemCache detailsItem;

            public EventlogDetailsSubscriber(uint ch_id, SubscriberPage page, string titleString, string component)
                : base((int)ch_id)
            {
                detailsDialog = new EventLogDetailsDialog();
                subscriberPage = page;
                this.titleString = titleString;
                dialogOpen = false;
                this.component = component;
            }

            /// <summary>
            /// Asks the device for the state at the event: writes the event's 8-byte record
            /// </summary>
            public unsafe void ShowDetails(EventlogItemCache item)
            {
                // Layout: uint seconds at bytes 0-3, ushort roll count at 4-5 and ushort cause at
                // 6-7, in machine byte order.
                byte* record = stackalloc byte[8];
                *(uint*)record = item.Secs;
                *(ushort*)(record + 4) = item.RollCnt;
                *(ushort*)(record + 6) = item.Cause;
                detailsItem = item;
                dialogOpen = true;
                raise_OnSet(this, new SetEventArgs(GetChannel(), record, 8));
            }

            /// <summary>
            /// The answer: records of ushort channel, ushort length and length bytes,
            /// shown by the subscribers of subscriberPage that listen to that channel
            /// </summary>
            protected override unsafe void SubscriberEvent(object sender, GetEventArgs e)
            {
                if (!dialogOpen || e.Error)
                    return;
                dialogOpen = false;

                string txt = component + " - " + detailsItem.ToString();
                byte* data = (byte*)e.Data;
                // Each record needs 4 header bytes. For example, with DataLen 10, a record length
                // of 6 is consumed whole, while a length of 7 runs past the end and stops parsing.
                for (int i = 0; i + 4 <= e.DataLen; )
                {
                    ushort channel = *(ushort*)(data + i);
                    ushort length = *(ushort*)(data + i + 2);
                    i += 4;
                    if (i + length > e.DataLen)
                        break;

                    foreach (Subscriber s in subscriberPage.GetSubscriberList())
                    {
                        if (!s.GetChannels().Contains(channel))
                            continue;
                        string value = s.GetValueString(data + i, length);
                        if (value == "")
                            continue;
                        // Alarm arrays already give one name per line, so they get no "name: "
                        // prefix.
                        txt += "\r\n" + (s.IsAlarmArraySubscriber() ? value : s.GetName() + ": " + value);
                    }
                    i += length;
                }
                detailsDialog.ShowDetails(subscriberPage.FindForm(), titleString, txt);
            }
    }
}
