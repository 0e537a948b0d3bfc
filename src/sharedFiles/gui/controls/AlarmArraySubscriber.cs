/*
 * Turns a bit array from the device into a list of alarm names. Bit i, counted from the lowest bit
 * of byte 0, names AlarmNames[i - Offset], so the names must be added with AddItem in bit order
 * before data arrives. SubscriberEvent puts one active name per line in the read-only text box and
 * publishes the same names in dataOut, joined by " * " and quoted. GetValueString builds the
 * newline list from any raw buffer for other callers. An error sets dataOut to "ERROR" and leaves
 * the text box as it was, and a reset clears both.
 */
using System;
using System.Windows.Forms;
using System.Drawing;
using System.ComponentModel;
using System.Collections.Generic;

namespace gui
{
    public class AlarmArraySubscriber : Subscriber
    {
        protected Label lblName;
        protected TextBox txtAlarms;
        protected List<string> AlarmNames;
        /// <summary>
        /// Index of the first bit that has a name; bits below it are skipped. A negative offset is
        /// stored as 0.
        /// </summary>
        protected int Offset;

        public AlarmArraySubscriber(int ch_id, string caption, int offset)
            : base(ch_id)
        {
            AlarmNames = new List<string>();
            Offset = (offset > 0) ? offset : 0;

            // --- Label that holds the name ---
            lblName = new Label();
            lblName.AutoSize = true;
            lblName.TextAlign = ContentAlignment.MiddleLeft;
            lblName.Padding = new Padding(2);
            lblName.Dock = DockStyle.Fill;
            lblName.Text = caption;
            // --------------------

            // --- A textfield to subscribe the alarms
            txtAlarms = new TextBox();
            txtAlarms.BackColor = SystemColors.Window;
            txtAlarms.Dock = DockStyle.Fill;
            txtAlarms.Multiline = true;
            txtAlarms.ReadOnly = true;
            txtAlarms.ScrollBars = ScrollBars.Vertical;
            // --------------------

            pane.ColumnCount = 1;
            pane.ColumnStyles.Add(new ColumnStyle());
            pane.RowCount = 2;
            pane.RowStyles.Add(new RowStyle());
            pane.RowStyles.Add(new RowStyle());
            pane.Controls.Add(lblName);
            pane.Controls.Add(txtAlarms);

            dataOut.Type = "ALARMLIST";
            dataOut.Name = caption;
        }

        public void AddItem(string s)
        {
            AlarmNames.Add(s);
        }

        public unsafe override string GetValueString(void* data, ushort length)
        {
            int i;
            string txt;
            
            int start = Offset;
            // Number of bits in the buffer, so a length of 2 gives 16. It is then capped to the
            // bits that have names: with Offset 3 and 5 names, end becomes 8, and bits 3 to 7 map
            // to names 0 to 4.
            int end = length << 3;

            if (end > AlarmNames.Count + start)
                end = AlarmNames.Count + start;

            txt = "";
            for (i = start; i < end; i++)
            {
                // Bit i is bit (i & 7) of byte (i >> 3), so bit 10 is bit 2 of byte 1.
                if ((((*((sbyte*)data + (i >> 3))) >> (i & 0x07)) & 0x01) != 0)
                {
                    if (txt.Length != 0)
                        txt = txt + "\r\n";
                    txt = txt + AlarmNames[i - Offset];
                }
            }

            return txt;
        }
        public override bool IsAlarmArraySubscriber()
        {
            return true;
        }
        protected unsafe override void SubscriberEvent(object sender, GetEventArgs e)
        {
            if (e.Error)
            {
                dataOut.Value = "ERROR";
                return;
            }

            sbyte* currentValue = (sbyte*)e.Data;
            int nLen = e.DataLen << 3;
            int start = Offset;
            if (nLen > AlarmNames.Count + start)
                nLen = AlarmNames.Count + start;

            string txt = "";
            string txt2 = "";

            for (int i = start; i < nLen; i++)
            {
                if ((((*(currentValue + (i >> 3))) >> (i & 0x07)) & 0x01) != 0)
                {
                    if (txt.Length != 0)
                    {
                        txt = txt + "\r\n";
                        // The separator goes only between names, so a single active alarm gives no
                        // " * ".
                        txt2 = txt2 + " * ";
                    }
                    txt = txt + AlarmNames[i - Offset];
                    txt2 = txt2 + AlarmNames[i - Offset];
                }
            }

            txtAlarms.Text = txt;
            // The value is wrapped in double quotes; with no active alarm it is an empty pair of
            // quotes.
            dataOut.Value = "\"" + txt2 + "\"";
        }

        protected override void SubscriberReset(object sender, GetEventArgs e)
        {
            txtAlarms.Text = "";
            dataOut.Value = null;
        }
    }
}
