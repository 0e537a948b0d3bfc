using System.Windows.Forms;

namespace gui
{
    public class EventlogDetailsSubscriber : Subscriber
    {
            protected EventLogDetailsDialog detailsDialog;
            protected SubscriberPage subscriberPage;
            protected string titleString;
            protected bool dialogOpen;
            protected string component;

            public EventlogDetailsSubscriber(uint ch_id, SubscriberPage page, string titleString, string component)
                : base((int)ch_id)
            {
                detailsDialog = new EventLogDetailsDialog();
                subscriberPage = page;
                this.titleString = titleString;
                dialogOpen = false;
                this.component = component;
            }
    }
}
