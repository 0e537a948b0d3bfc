/*
 * Drives a lamp from a one-byte state. SubscriberEvent stores the first byte in State and
 * publishes it in dataOut, and each Tick maps State to an image through NextIndex. Blinking states
 * pick their image from the wall clock through TimeRef, so all lamps with the same period flash in
 * step. TransmitterSubscriber reuses the same mapping.
 */
using System;
using System.Windows.Forms;
using System.Drawing;
using System.Resources;
using System.Reflection;

namespace gui
{
    public class LEDSubscriber : Subscriber
    {
        protected Label lblName;
        protected Label lblValue;
        protected byte State;

        public LEDSubscriber(int ch_id, string caption)
            : base(ch_id)
        {
            lblName = new Label();
            lblValue = new Label();

            // Label
            lblName.AutoSize = true;
            lblName.Padding = new Padding(2);
            lblName.TextAlign = ContentAlignment.MiddleLeft;
            lblName.Dock = DockStyle.Fill;
            lblName.Text = caption;

            // Lamp
            lblValue.AutoSize = true;
            lblValue.Padding = new Padding(2);
            lblValue.ImageAlign = ContentAlignment.MiddleLeft;
            lblValue.Dock = DockStyle.Fill;
            // The spaces give the auto-sized label some width in which to show the lamp image.
            lblValue.Text = "   ";

            // The order of adding sets the indices NextIndex returns: 0 off, 1 green, 2 yellow, 3
            // red.
            ImageList ilst = new ImageList();
            ResourceManager rm = new ResourceManager("gui.gui", Assembly.GetExecutingAssembly());
            ilst.Images.Add("off", (Image)rm.GetObject("LED_WHITE_OFF"));
            ilst.Images.Add("green", (Image)rm.GetObject("LED_GREEN_ON"));
            ilst.Images.Add("yellow", (Image)rm.GetObject("LED_YELLOW_ON"));
            ilst.Images.Add("red", (Image)rm.GetObject("LED_RED_ON"));
            lblValue.ImageList = ilst;
            lblValue.ImageIndex = 0;


            pane.ColumnCount = 2;
            pane.ColumnStyles.Add(new ColumnStyle());
            pane.ColumnStyles.Add(new ColumnStyle(SizeType.Percent,100.0f));
            pane.RowCount = 1;
            pane.RowStyles.Add(new RowStyle());
            // The lamp is added first so it lands in the auto-sized column 0 and the name fills
            // column 1.
            pane.Controls.Add(lblValue);
            pane.Controls.Add(lblName);

            pane.Blink = true;
            // NextIndex maps 8 to the off image.
            State = 8; // Off

            dataOut.Type = "LED";
            dataOut.Name = caption;
        }

        /// <summary>
        /// After doubling, period is one full on/off cycle, and the result is true in its second
        /// half. With 500, a time of 1700 ms gives 1700 % 1000 = 700, which is &gt;= 500, so the
        /// result is true.
        /// </summary>
        public static bool TimeRef(uint period)
        {
            /* period is the number of ms between toggles.
             **/
            period = period << 1;
            DateTime dt = DateTime.Now;
            // Milliseconds within the current minute, from 0 to 59999.
            uint ms = (uint)dt.Millisecond + (uint)dt.Second * 1000;

            return ms % period >= period >> 1;
        }

        /// <summary>
        /// States: 0 green, 1 red, 2 yellow; 3 red/yellow and 4 green/yellow at 500 ms; 5
        /// green/yellow, 6 red/yellow and 7 green/red at 250 ms; 8 off; 9 red/off and 10 green/off
        /// at 500 ms; any other value off.
        /// </summary>
        public static int NextIndex(int state)
        {
            switch (state)
            {
                case 0:
                    return 1;
                case 1:
                    return 3;
                case 2:
                    return 2;
                case 3:
                    if (TimeRef(500))
                        return 2;
                    else
                        return 3;
                case 4:
                    if (TimeRef(500))
                        return 2;
                    else
                        return 1;
                case 5:
                    if (TimeRef(250))
                        return 2;
                    else
                        return 1;
                case 6:
                    if (TimeRef(250))
                        return 2;
                    else
                        return 3;
                case 7:
                    if (TimeRef(250))
                        return 3;
                    else
                        return 1;
                case 8:
                    return 0;
                case 9:
                    if (TimeRef(500))
                        return 3;
                    else
                        return 0;
                case 10:
                    if (TimeRef(500))
                        return 1;
                    else
                        return 0;
                default:
                    return 0;
            }
        }

        public override void Tick(object sender, EventArgs e)
        {
            pane.Toc();

            lblValue.ImageIndex = NextIndex(State);
        }

        protected unsafe override void SubscriberEvent(object sender, GetEventArgs e)
        {
            if (e.Error)
            {
                dataOut.Value = "ERROR";
                return;
            }

            byte* data = (byte*)e.Data;
            // Empty data leaves the lamp unchanged, and bytes after the first are ignored.
            if (e.DataLen >= 1)
            {
                State = *data;
                dataOut.Value = State.ToString();
            }
        }

        protected override void SubscriberReset(object sender, GetEventArgs e)
        {
            State = 8;
            dataOut.Value = null;
        }
    }
}
