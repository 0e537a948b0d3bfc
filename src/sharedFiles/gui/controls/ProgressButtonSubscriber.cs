/*
 * A button that shows progress from the first byte of its channel data. Values below 100 show as,
 * for example, "37 %" with the button disabled; 100 or more, or a reset, restores the caption and
 * enables the button. Errors and empty data change nothing.
 */
using System.Windows.Forms;

namespace gui
{
    public class ProgressButtonSubscriber : ButtonSubscriber
    {      
        protected string origCaption;

        public unsafe ProgressButtonSubscriber(int ch_id, string caption, void* data, 
            ushort dataLen) : base(ch_id, caption, data, dataLen, false)
        {
            Channels.Add(ch_id);

            // Kept so the caption can be restored after the progress text.
            origCaption = caption;
        }

        protected unsafe override void SubscriberEvent(object sender, GetEventArgs e)
        {
            if (!e.Error)
            {
                if (e.DataLen >= 1)
                {
                    byte progress = *(byte*)e.Data;

                    if (progress < 100)
                    {
                        btn.Text = progress + " %";
                        btn.Enabled = false;
                    }
                    else
                    {
                        btn.Text = origCaption;
                        btn.Enabled = true;
                    }
                }
            }
        }

        protected override void SubscriberReset(object sender, GetEventArgs e)
        {
            btn.Text = origCaption;
            btn.Enabled = true;
        }
    }
}
