/*
 * Draws seven status lamps onto a transmitter diagram. SubscriberEvent stores the first byte of
 * each channel's data as that lamp's state. Tick turns each state into an image index through
 * LEDSubscriber.NextIndex, and Update paints those images straight into the diagram bitmap at the
 * given points, then repaints the box. What is drawn changes only when Update runs.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using System.Drawing.Imaging;
using System.Resources;
using System.Reflection;
using System.Collections.Generic;

namespace gui
{
    public class TransmitterSubscriber : Subscriber
    {
        protected PictureBox pbTx;
        /// <summary>
        /// Raw lamp states as received, numbered as LEDSubscriber.NextIndex expects.
        /// </summary>
        protected byte TxStateA;
        protected byte DlStateA;
        protected byte AntStateA;
        protected byte TxStateB;
        protected byte DlStateB;
        protected byte AntStateB;
        protected byte ChangeoverState;
        /// <summary>
        /// Indices into lst chosen on the last Tick. They start at 0, which is the off image.
        /// </summary>
        protected int TxIndexA;
        protected int DlIndexA;
        protected int AntIndexA;
        protected int TxIndexB;
        protected int DlIndexB;
        protected int AntIndexB;
        protected int ChangeoverIndex;
        protected Point TxPointA;
        protected Point DlPointA;
        protected Point AntPointA;
        protected Point TxPointB;
        protected Point DlPointB;
        protected Point AntPointB;
        protected Point ChangeoverPoint;
        /// <summary>
        /// The order of adding sets the indices: 0 off, 1 green, 2 yellow, 3 red.
        /// </summary>
        protected ImageList lst;

        /// <param name="ch_ids">Channels of TxA, AntA, DlA, TxB, AntB, DlB and Changeover</param>
        /// <param name="imageName">The diagram in gui.gui</param>
        /// <param name="points">Where each lamp is drawn on the diagram, in the order of ch_ids</param>
        public TransmitterSubscriber(IEnumerable<int> ch_ids, string imageName, Point[] points)
            : base(ch_ids)
        {
            // points needs at least seven entries. Ant comes before Dl here, matching the order of
            // ch_ids.
            TxPointA = points[0];
            AntPointA = points[1];
            DlPointA = points[2];
            TxPointB = points[3];
            AntPointB = points[4];
            DlPointB = points[5];
            ChangeoverPoint = points[6];

            ResourceManager rm = new ResourceManager("gui.gui", Assembly.GetExecutingAssembly());
            pbTx = new PictureBox();
            pbTx.SizeMode = PictureBoxSizeMode.AutoSize;
            pbTx.Anchor = AnchorStyles.None;
            // The lamps are drawn into this image itself, so it must be an image that
            // Graphics.FromImage accepts.
            pbTx.Image = (Image)rm.GetObject(imageName);

            lst = new ImageList();
            lst.Images.Add("off", (Image)rm.GetObject("LED_WHITE_OFF"));
            lst.Images.Add("green", (Image)rm.GetObject("LED_GREEN_ON"));
            lst.Images.Add("yellow", (Image)rm.GetObject("LED_YELLOW_ON"));
            lst.Images.Add("red", (Image)rm.GetObject("LED_RED_ON"));

            pane.ColumnCount = 1;
            pane.ColumnStyles.Add(new ColumnStyle());
            pane.RowCount = 1;
            pane.RowStyles.Add(new RowStyle());
            pane.Controls.Add(pbTx);

            // The index fields are still 0 at this point, so Update paints every lamp with the off
            // image.
            SubscriberReset(this, null); // all lamps off
        }

        public override void Tick(object sender, EventArgs e)
        {
            pane.Toc();

            // Calculate next index for lamps
            TxIndexA = LEDSubscriber.NextIndex(TxStateA);
            DlIndexA = LEDSubscriber.NextIndex(DlStateA);
            AntIndexA = LEDSubscriber.NextIndex(AntStateA);
            TxIndexB = LEDSubscriber.NextIndex(TxStateB);
            DlIndexB = LEDSubscriber.NextIndex(DlStateB);
            AntIndexB = LEDSubscriber.NextIndex(AntStateB);
            ChangeoverIndex = LEDSubscriber.NextIndex(ChangeoverState);
            // Update image
            Update();
        }

        protected void Update()
        {
            // Drawing replaces pixels of the diagram in place, so each lamp image covers the
            // previous one at the same point.
            Graphics gfx = Graphics.FromImage(pbTx.Image);
            gfx.DrawImage(lst.Images[TxIndexA], TxPointA);
            gfx.DrawImage(lst.Images[DlIndexA], DlPointA);
            gfx.DrawImage(lst.Images[AntIndexA], AntPointA);
            gfx.DrawImage(lst.Images[TxIndexB], TxPointB);
            gfx.DrawImage(lst.Images[DlIndexB], DlPointB);
            gfx.DrawImage(lst.Images[AntIndexB], AntPointB);
            gfx.DrawImage(lst.Images[ChangeoverIndex], ChangeoverPoint);
            // Forces the picture box to repaint the changed bitmap.
            pbTx.Invalidate();
        }

        protected unsafe override void SubscriberEvent(object sender, GetEventArgs e)
        {
            if (e.Error)
                return;

            byte* data = (byte*)e.Data;
            if (e.DataLen >= 1)
            {
                // Channels is matched by position, so a channel listed twice updates only the
                // first lamp it matches.
                if (e.Channel == Channels[0])
                    TxStateA = *data;
                else if (e.Channel == Channels[1])
                    AntStateA = *data;
                else if (e.Channel == Channels[2])
                    DlStateA = *data;
                else if (e.Channel == Channels[3])
                    TxStateB = *data;
                else if (e.Channel == Channels[4])
                    AntStateB = *data;
                else if (e.Channel == Channels[5])
                    DlStateB = *data;
                else if (e.Channel == Channels[6])
                    ChangeoverState = *data;
            }
        }

        /// <summary>
        /// Update draws the current indices, so the off states show only after the next Tick.
        /// </summary>
        protected override void SubscriberReset(object sender, GetEventArgs e)
        {
            TxStateA = 8;
            DlStateA = 8;
            AntStateA = 8;
            TxStateB = 8;
            DlStateB = 8;
            AntStateB = 8;
            ChangeoverState = 8;
            Update();
        }
    }
}
