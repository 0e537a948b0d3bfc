/*
 * Shows a 4-byte version as dotted numbers, highest-address byte first, and copies the text to
 * dataOut.
 */
using System;
using System.Windows.Forms;

namespace gui
{
    public class VersionSubscriber : ValueSubscriber
    {
        public VersionSubscriber(int ch_id, string caption)
            : base(ch_id, caption)
        {
            dataOut.Type = "VERSION";
            dataOut.Name = caption;
        }

        protected unsafe override void SubscriberEvent(object sender, GetEventArgs e)
        {
            if (e.Error)
            {
                dataOut.Value = "ERROR";
                return;
            }

            byte* data = (byte*)e.Data;
            if (e.DataLen >= 4)
            {
                string sep = ".";
                lblValue.Text = *(data + 3) + sep + *(data + 2) + sep + *(data + 1) + sep + *data;
                dataOut.Value = lblValue.Text;
            }
        }
    }
}
