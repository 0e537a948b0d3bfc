/*
 * Hosts a SubscriberPage in a shown form and drives it the way device input would. Byte arrays are
 * pinned and passed in through GetEvent, error and reset events are raised, and ticks are
 * forwarded. Every write the page reports through OnSet is copied into Writes. Static helpers
 * search the control tree, read value labels and answer modal forms from a timer while those forms
 * block. Tests run serially because they share static state such as fonts and UpdateDuration.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using gui;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace gui.Tests
{
    /// <summary>
    /// A SubscriberPage on a form, joined as a program joins it: device data in through GetEvent,
    /// writes out through OnSet, recorded
    /// </summary>
    public class TestPage
    {
        public readonly Form Form = new Form();
        public readonly SubscriberPage Page = new SubscriberPage("Test", 4, 2);
        public readonly List<KeyValuePair<int, byte[]>> Writes = new List<KeyValuePair<int, byte[]>>();

        /// <summary>
        /// The fonts are static and are set once before any TestPage exists, so subscribers created
        /// afterwards find them assigned.
        /// </summary>
        static TestPage()
        {
            Subscriber.FontCaption = new FontCreator(FontFamily.GenericSansSerif, 9, FontStyle.Regular);
            Subscriber.FontValue = new FontCreator(FontFamily.GenericSansSerif, 10, FontStyle.Bold);
        }

        public unsafe TestPage()
        {
            TabControl tabs = new TabControl();
            tabs.Controls.Add(Page);
            Form.Controls.Add(tabs);
            // The form is shown so the page and its subscribers are created as they would be on
            // screen.
            Form.Show();
            Page.OnSet += (sender, e) =>
            {
                // The bytes are copied out of the pointer so the recorded write no longer depends
                // on the buffer behind e.Data once the handler returns.
                byte[] b = new byte[e.DataLen];
                for (int i = 0; i < b.Length; i++)
                    b[i] = ((byte*)e.Data)[i];
                Writes.Add(new KeyValuePair<int, byte[]>(e.Channel, b));
            };
        }

        public T Add<T>(T s) where T : Subscriber
        {
            Page.AddSubscriber(s);
            return s;
        }

        public unsafe void Send(int channel, params byte[] data)
        {
            // Fixed pins the array while GetEvent runs, so the pointer in GetEventArgs stays
            // valid; the length is cut to ushort.
            fixed (byte* p = data)
                Page.GetEvent(this, new GetEventArgs(channel, p, (ushort)data.Length));
        }

        public unsafe void SendError(int channel)
        {
            // An error carries no data: a null pointer and a length of zero.
            Page.GetEvent(this, new GetEventArgs(channel, null, 0) { Error = true });
        }

        public unsafe void Reset()
        {
            // Reset is sent on channel 0, and the page applies it to every subscriber whatever
            // their channel.
            Page.GetEvent(this, new GetEventArgs(0, null, 0) { Reset = true });
        }

        public void Tick()
        {
            Page.Tick(this, EventArgs.Empty);
        }

        /// <summary>The first control of type T below c, in the order they were added</summary>
        public static T Find<T>(Control c, Func<T, bool> which = null) where T : Control
        {
            // The search is depth first: each child is tested before its own descendants, and
            // later siblings are searched afterwards.
            foreach (Control child in c.Controls)
            {
                T t = child as T;
                if (t != null && (which == null || which(t)))
                    return t;
                t = Find(child, which);
                if (t != null)
                    return t;
            }
            return null;
        }

        /// <summary>The value label of a ValueSubscriber</summary>
        public static string Value(Subscriber s)
        {
            // The value label is told apart from the caption label by its Fixed3D border.
            return Find<Label>(s.GetControl(), l => l.BorderStyle == BorderStyle.Fixed3D).Text;
        }

        public static string[] Lines(string text)
        {
            // Splitting on both CR and LF and dropping empty entries handles CRLF endings without
            // leaving blank lines.
            return text.Split(new[] { '\r', '\n' }, StringSplitOptions.RemoveEmptyEntries);
        }

        public static void Click(Control c, string text)
        {
            Find<Button>(c, b => b.Text == text).PerformClick();
        }

        /// <summary>
        /// Runs open, which shows a modal form that is found by which and handed to answer from a timer
        /// </summary>
        public static void Answer(Action open, Func<Form, bool> which, Action<Form> answer)
        {
            // The Windows Forms timer fires on the UI thread, whose messages keep running inside
            // the modal loop that open starts.
            Timer timer = new Timer();
            timer.Interval = 50;
            timer.Tick += (sender, e) =>
            {
                // Polls every 50 ms until a visible form that matches appears.
                Form f = Application.OpenForms.Cast<Form>().FirstOrDefault(x => x.Visible && which(x));
                if (f == null)
                    return;
                // The timer is stopped before answer runs, so a slow answer cannot be entered a
                // second time.
                timer.Stop();
                answer(f);
            };
            timer.Start();
            // If open never shows a matching form, the timer keeps polling until open returns and
            // is then disposed.
            try { open(); }
            finally { timer.Dispose(); }
        }

        public static void Answer<T>(Action open, Action<T> answer) where T : Form
        {
            Answer(open, f => f is T, f => answer((T)f));
        }

        /// <summary>Runs open and closes the message box it shows</summary>
        public static void CloseMessageBox(Action open)
        {
            // The dialog is found by a type name containing MessageBox rather than by a reference
            // to its type.
            Answer(open, f => f.GetType().Name.Contains("MessageBox"), f => f.Close());
        }
    }
}
