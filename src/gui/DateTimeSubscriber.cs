/*
 * Shows a timestamp channel as text in the given format, decoded from a payload of at least five
 * bytes. The first four bytes are seconds since 1970-01-01 UTC and the fifth is hundredths of a
 * second. In the changeable form, a button click or a double-click on the value opens a
 * DateTimeDialog preset to the last decoded time, and a reset closes that dialog if it is open.
 */
using System;
using System.Windows.Forms;
using System.Resources;

namespace gui
{
    public partial class DateTimeSubscriber : ValueSubscriber
    {
        protected string fmt ;
        protected DateTime lastDate;
        protected DateTimeDialog dtd;
        
        public DateTimeSubscriber(int ch_id, string caption, string fmt, bool changeable)
            : base(ch_id, caption, changeable, true)
        {
            this.fmt = fmt;
            // Starts at the epoch, so the dialog has a start value before any data arrives.
            lastDate = new DateTime(1970,1,1,0,0,0, DateTimeKind.Utc);
            if (changeable) {
                btnChange.Click += new System.EventHandler(this.Label_Click);
                new ToolTip().SetToolTip(btnChange, "Click to change this value");
                dtd = new DateTimeDialog();

                lblValue.DoubleClick += new System.EventHandler(this.Label_Click);
                dtd.OnDateTimeSelection += new DateTimeEventHandler(this.DateTime_Select);
                new ToolTip().SetToolTip(lblValue, "Double-click to change this value");
            }
            pane.Blink = false;
            dataOut.Name = caption;
            dataOut.Type = "TIMESTAMP";
        }

        /// <summary>
        /// The read-only form creates no dialog, so dtd stays null, which the reset and click
        /// handlers check.
        /// </summary>
        public DateTimeSubscriber(int ch_id, string caption, string fmt)
            : base(ch_id, caption)
        {
            this.fmt = fmt;
            pane.Blink = false;
            dataOut.Name = caption;
            dataOut.Type = "TIMESTAMP";
        }

        protected override unsafe void SubscriberEvent(object sender, GetEventArgs e)
        {
            DateTime rtc = new DateTime(1970,1,1,0,0,0, DateTimeKind.Utc);
            if (e.Error) {
                dataOut.Value = "ERROR";
                return;
            }
            // Shorter payloads leave the display unchanged. The seconds are read as a uint in host
            // byte order; for example, 86400 seconds and a byte of 25 give 1970-01-02 00:00:00.250
            // UTC.
            if (e.DataLen < 5)
                return;
            byte *b = (byte *)e.Data;
            rtc = rtc.AddSeconds(*(uint *)b);
            rtc = rtc.AddMilliseconds(*(b+4) * 10);
            lblValue.Text = rtc.ToString(fmt);
            dataOut.Value = rtc.ToString(fmt);
            lastDate = rtc;
        }

        protected override void SubscriberReset(Object sender, GetEventArgs e)
        {
            if (dtd != null && dtd.Visible) dtd.Close();
            lblValue.Text = "";
            dataOut.Value = null;
        }

        protected void Label_Click(Object sender, EventArgs e)
        {
            if (dtd != null && !dtd.Visible)
            {
                dtd.ShowDateTime(lblValue.FindForm(), lastDate);
            }
        }
    }
}
