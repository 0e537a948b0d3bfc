/*
 * Shows one bit of a channel's payload as an LED image: image index 0 means off and index 1 means
 * on, and neglogic inverts the bit. One constructor also subscribes to a second channel that
 * carries a caption string; that string replaces the label text and the exported name. The color
 * constructors load green, yellow or red LED images from resources, with any other color falling
 * back to red, and then use the ImageList setup.
 */
using System;
using System.Windows.Forms;
using System.Drawing;
using System.Resources;
using System.Reflection;
using System.Collections.Generic;


namespace gui
{
    public class StatusSubscriber : Subscriber
    {
        protected Label lblName;
        protected Label lblValue;
        protected int bitIdx;
        protected bool neglogic;
        
        public StatusSubscriber(int ch_id, int cap_id, string caption, Color color, bool neglogic, int bitIdx)
        {
            // No base(ch_id) call here; the value channel and the caption channel are added in
            // that order. SubscriberEvent relies on index 1 being the caption channel.
            Channels.AddRange(new int[] {ch_id, cap_id} );
            StatusSubscriberInit(caption, color, neglogic, bitIdx);
        }

        public StatusSubscriber(int ch_id, string caption,
                                ImageList lst, bool neglogic, int bitIdx
            )
            : base(ch_id)
        {
            StatusSubscriberInit(caption, lst, neglogic, bitIdx);
        }

        public StatusSubscriber(int ch_id, string caption,
                                Color color, bool neglogic, int bitIdx
            ) : base(ch_id)
        {
            StatusSubscriberInit(caption, color, neglogic, bitIdx);
        }

        protected override void SubscriberEvent(object sender, GetEventArgs e)
        {
            if (e.Error) {
                dataOut.Value = "ERROR";
                return;
            }

            if (Channels.Count > 1 && e.Channel == Channels[1]) {
                // Payloads of 0 or 1 byte are ignored. The string is terminated in place at its
                // first NUL within DataLen-1 bytes, or else at the last byte, so reading it stays
                // inside the buffer.
                if (e.DataLen > 1) {
                    unsafe {
                        sbyte *s = (sbyte *)e.Data;
                        s[Module1.strnlen(s, (uint)e.DataLen-1)] = 0;
                        lblName.Text = new string(s);
                    }
                    dataOut.Name = lblName.Text;
                }
                return;
            }

            // Bit 0 is the least significant bit of byte 0. For example, bitIdx 10 reads byte 1
            // shifted right by 2. A negative index or a too-short payload leaves the LED
            // unchanged.
            int bytenum = bitIdx / 8;
            bool isSet;
            if (e.DataLen <= bytenum || bitIdx < 0)
                return;

            unsafe {
                sbyte data = *((sbyte *)e.Data + bytenum);
                // The byte is signed, but only the lowest bit after the shift is masked, so the
                // sign extension does not change the result.
                isSet = ((data >> (bitIdx % 8)) & 1) != 0;
            }

            if (neglogic)
                isSet = !isSet;

            lblValue.ImageIndex = isSet ? 1 : 0;
            dataOut.Value = isSet ? "1" : "0";
        }

        protected override void SubscriberReset(object sender, GetEventArgs e)
        {
            lblValue.ImageIndex = 0;
            dataOut.Value = null;
        }

        private void StatusSubscriberInit(string caption, Color color, bool neglogic, int bitIdx)
        {
            ImageList lst = new ImageList();
            try {
                // Resource errors are swallowed. The list may then be partly filled or empty, and
                // the label shows no image.
                ResourceManager rm = new ResourceManager("gui.gui", Assembly.GetExecutingAssembly());
                if (color == Color.Green) {
                    lst.Images.Add("off", (Image)(rm.GetObject("LED_GREEN_OFF")));
                    lst.Images.Add("on", (Image)(rm.GetObject("LED_GREEN_ON")));
                }
                else if (color == Color.Yellow) {
                    lst.Images.Add("off", (Image)(rm.GetObject("LED_YELLOW_OFF")));
                    lst.Images.Add("on", (Image)(rm.GetObject("LED_YELLOW_ON")));
                }
                else {
                    lst.Images.Add("off", (Image)(rm.GetObject("LED_RED_OFF")));
                    lst.Images.Add("on", (Image)(rm.GetObject("LED_RED_ON")));
                }
            } catch (Exception) {}

            StatusSubscriberInit(caption, lst, neglogic, bitIdx);
        }

        private void StatusSubscriberInit(string caption, ImageList lst, bool neglogic, int bitIdx)
        {
            this.neglogic = neglogic;
            this.bitIdx = bitIdx;

            lblName = new Label();
            lblName.AutoSize = true;
            lblName.Padding = new Padding(2);
            lblName.TextAlign = ContentAlignment.MiddleLeft;
            lblName.Dock = DockStyle.Fill;
            lblName.Text = caption;
            lblName.Font = FontCaption.GetFont();

            lblValue = new Label();
            lblValue.AutoSize = true;
            lblValue.Padding = new Padding(2);
            lblValue.ImageAlign = ContentAlignment.MiddleLeft;
            lblValue.Dock = DockStyle.Fill;
            lblValue.Text = "    ";
            lblValue.ImageList = lst;
            lblValue.ImageIndex = 0;

            pane.ColumnCount = 2;
            pane.ColumnStyles.Add(new ColumnStyle());
            pane.ColumnStyles.Add(new ColumnStyle(SizeType.Percent, 100));
            pane.RowCount = 1;
            pane.RowStyles.Add(new RowStyle());
            pane.Controls.Add(lblValue);
            pane.Controls.Add(lblName);

            pane.Blink = true;

            dataOut.Name = caption;
            dataOut.Type = "ALARM";
        }
    }
}
