/*
 * Base for display items that listen to one or more channels and show their state in an
 * IndicatorPanel. Incoming events go through SubscriberRawEvent. A reset clears the subclass state
 * and stops the panel fade. An event on a listed channel is passed to SubscriberEvent and, if it
 * has no error, starts the panel flash. A separate timer calls Tick, which moves the fade on by
 * one step. Each constructor runs SubscriberInit first, because it creates the channel list, the
 * panel and the write-back data that the rest of the class uses.
 */
using System;
using System.Windows.Forms;
using System.Collections.Generic;

namespace gui
{
    public abstract class Subscriber
    {
        public static FontCreator FontValue;
        public static FontCreator FontCaption;

        private SetEventHandler onSet;
        protected List<int> Channels;
        protected int SetChannel;
        protected IndicatorPanel pane;
        protected WriteBackData dataOut;
        protected bool Availability;
        public event SetEventHandler OnSet
        {
            // Adds and removes handlers under a lock, so that concurrent subscribe and unsubscribe
            // calls do not overwrite each other's delegate.
            add { lock (this) { onSet += value; } }
            remove { lock (this) { onSet -= value; } }
        }

        protected void raise_OnSet(object sender, SetEventArgs e)
        {
            // Copies the delegate first, so that a handler removed on another thread between the
            // null check and the call cannot lead to a null invocation.
            SetEventHandler handler = onSet;
            if (handler != null)
                handler(sender, e);
        }

        public Subscriber(IEnumerable<int> ch_ids)
        {
            SubscriberInit();
            Channels.AddRange(ch_ids);
        }

        public Subscriber(int ch_id)
        {
            SubscriberInit();
            Channels.Add(ch_id);
        }

        public Subscriber()
        {
            SubscriberInit();
        }

        public bool SetData(WriteBackData dataIn)
        {
            // For now, do nothing
            return false;
        }

        public WriteBackData GetData()
        {
            return dataOut;
        }

        public virtual void Tick(object sender, EventArgs e)
        {
            pane.Toc();
        }

        public void SubscriberRawEvent(object sender, GetEventArgs e)
        {
            // A reset is handled whatever its channel and never starts a flash.
            if (e.Reset)
            {
                SubscriberReset(sender, e);
                pane.Reset();
            }
            else if (Channels.Contains(e.Channel))
            {
                SubscriberEvent(sender, e);
                if (e.Error == false)
                    pane.Tic();
            }
        }

        public Control GetControl()
        {
            return pane;
        }

        public List<int> GetChannels()
        {
            return Channels;
        }

        /// <summary>
        /// A SetChannel of 0 means no set channel; when no channels were added either, the list
        /// lookup throws ArgumentOutOfRangeException.
        /// </summary>
        public int GetChannel()
        {
            // return The chan_id this subscriber listens to, whether it's in the list
            // or is single
            if (SetChannel != 0)
                return SetChannel;
            else return Channels[0];
        }

        public bool IsAvailable()
        {
            return Availability;
        }

        public void SetAvailable(bool val)
        {
            // Hides or shows the panel together with the flag.
            pane.Visible = val;
            Availability = val;
        }

        public virtual bool IsAlarmArraySubscriber()
        {
            return false;
        }

        public virtual bool IsLevelSubscriber()
        {
            return false;
        }

        public virtual string GetName()
        {
            return "";
        }

        // Sub-classes may redefine this,...
        protected virtual void SubscriberEvent(object sender, GetEventArgs e)
        {

        }

        // ... and this
        protected virtual void SubscriberReset(object sender, GetEventArgs e)
        {
            // Default reset clears the value held for write-back.
            dataOut.Value = null;
        }

        public SubscriberPage GetParentPage()
        {
            // Needs the panel to sit in a container whose own parent is a SubscriberPage;
            // otherwise the cast throws.
            return (SubscriberPage)pane.Parent.Parent;
        }

        public virtual unsafe string GetValueString(void* data, ushort length)
        {
            return "";
        }

        private void SubscriberInit()
        {
            Availability = true;

            Channels = new List<int>();
            SetChannel = 0;
            pane = new IndicatorPanel();
            pane.Padding = new Padding(1);
            pane.AutoSize = true;
            pane.AutoSizeMode = AutoSizeMode.GrowAndShrink;
            pane.Dock = DockStyle.Fill;

            dataOut = new WriteBackData();
        }
    }
}
