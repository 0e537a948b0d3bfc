/*
 * Checks the event list subscriber: records on channel 14 fill a newest-first list without
 * duplicates, and the list can be sorted, saved as CSV, cleared and printed across pages. It also
 * checks the details subscriber, which asks channel 50 for the state at the selected event and
 * shows it through another page's subscribers. Test subclasses reach protected members so that
 * file dialogs and printing run without a user.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Drawing.Printing;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using Xunit;

namespace gui.Tests
{
    public class EventLogTests
    {
        /// <summary>Takes the file name that the user would choose, and prints into a bitmap</summary>
        class EventList : EventListSubscriber
        {
            public EventList() : base(10, "Events", "yyyy-MM-dd HH:mm:ss", 100)
            {
                AddCause("Power on");
                AddCause("Alarm");
            }

            public string[] Shown { get { return listEvents.Items.Cast<object>().Select(o => o.ToString()).ToArray(); } }

            public void Save(string file)
            {
                saveFile.FileName = file;
                FileOk(saveFile, new CancelEventArgs());
            }

            public float LineHeight;

            /// <summary>Prints a page whose margins hold lines lines; true when it asks for another</summary>
            public bool PrintPage(Bitmap page, int lines)
            {
                using (Graphics g = Graphics.FromImage(page))
                {
                    g.Clear(Color.White);
                    LineHeight = printFont.GetHeight(g);
                    int height = (int)(LineHeight * lines);
                    PrintPageEventArgs e = new PrintPageEventArgs(g, new Rectangle(0, 0, page.Width, height), new Rectangle(0, 0, page.Width, page.Height), null);
                    PrintPage(this, e);
                    return e.HasMorePages;
                }
            }
        }

        /// <summary>
        /// Each record is 8 bytes: a 4-byte seconds count, two zero bytes and a 2-byte cause, in
        /// BitConverter's byte order.
        /// </summary>
        static byte[] Records(params int[] secsAndCauses)
        {
            return Enumerable.Range(0, secsAndCauses.Length / 2).SelectMany(i =>
                BitConverter.GetBytes((uint)secsAndCauses[2 * i]).Concat(new byte[] { 0, 0 })
                    .Concat(BitConverter.GetBytes((ushort)secsAndCauses[2 * i + 1]))).ToArray();
        }

        [Fact]
        public void RecordsFillTheListNewestFirstOnce()
        {
            TestPage t = new TestPage();
            EventList s = t.Add(new EventList());

            t.Send(14, Records(1000, 101, 2000, 100));
            // Causes 100 and 101 name the two added causes in order, and 7 has no name, so it
            // shows as "Cause 7"; the repeated 2000 s record is listed once.
            t.Send(14, Records(2000, 100, 1500, 7));

            Assert.Equal(new[] { "1970-01-01 00:33:20 Power on", "1970-01-01 00:25:00 Cause 7", "1970-01-01 00:16:40 Alarm" }, s.Shown);
            Assert.NotNull(TestPage.Find<Label>(s.GetControl(), l => l.Text == "3 events"));
            Assert.True(TestPage.Find<Button>(s.GetControl(), b => b.Text == "Save events").Enabled);

            // A reset empties the list and shows the loading text again.
            t.Reset();
            Assert.Empty(s.Shown);
            Assert.NotNull(TestPage.Find<Label>(s.GetControl(), l => l.Text == "Loading..."));
        }

        [Fact]
        public void SortingSavingAndClearing()
        {
            TestPage t = new TestPage();
            EventList s = t.Add(new EventList());
            string file = Path.GetTempFileName();
            t.Send(14, Records(1000, 101, 2000, 100, 1500, 7));

            TestPage.Click(s.GetControl(), "Timestamp");
            // Substring(20) drops the 19-character timestamp and the space after it, so only the
            // causes are compared.
            Assert.Equal(new[] { "Cause 7", "Power on", "Alarm" }, s.Shown.Select(x => x.Substring(20)));
            // The file is saved while this order shows, and the CSV keeps that order under a
            // Time,Cause header.
            s.Save(file);
            TestPage.Click(s.GetControl(), "Cause");
            Assert.Equal(new[] { "Power on", "Cause 7", "Alarm" }, s.Shown.Select(x => x.Substring(20)));
            // Clearing writes an empty message to channel 14 and empties the list.
            TestPage.Click(s.GetControl(), "Clear events");

            Assert.Equal(new[] { "Time,Cause", "1970-01-01 00:25:00,Cause 7", "1970-01-01 00:33:20,Power on", "1970-01-01 00:16:40,Alarm" },
                         File.ReadAllLines(file));
            Assert.Equal(14, t.Writes.Single().Key);
            Assert.Empty(t.Writes.Single().Value);
            Assert.Empty(s.Shown);
        }

        [Fact]
        public void PrintingDrawsTheEntriesOnAsManyPagesAsTheyNeed()
        {
            TestPage t = new TestPage();
            EventList s = t.Add(new EventList());
            t.Send(14, Records(1000, 101, 2000, 100, 1500, 7));
            Bitmap page = new Bitmap(600, 400);

            // Clicking Print opens a modal form, which the answer closes, before pages are drawn
            // through PrintPage.
            TestPage.Answer(() => TestPage.Click(s.GetControl(), "Print"), f => f.Modal, f => f.Close());
            Assert.False(s.PrintPage(page, 10));
            Func<int, bool> drawn = line => Enumerable.Range(0, 600).Any(x => Enumerable.Range((int)(s.LineHeight * line), (int)s.LineHeight)
                .Any(y => page.GetPixel(x, y).R < 128));
            Assert.True(drawn(5));
            Assert.True(drawn(7));
            Assert.False(drawn(8));

            TestPage.Answer(() => TestPage.Click(s.GetControl(), "Print"), f => f.Modal, f => f.Close());
            // With seven lines, the same three entries need a second page.
            Assert.True(s.PrintPage(page, 7));
            Assert.False(s.PrintPage(page, 7));
        }

        /// <summary>Shows its details dialog</summary>
        class Details : EventlogDetailsSubscriber
        {
            public Details(SubscriberPage page) : base(50, page, "Event details", "Transmitter A") { }
            public EventLogDetailsDialog Dialog { get { return detailsDialog; } }
        }

        [Fact]
        public void DetailsShowTheStateAtTheSelectedEvent()
        {
            TestPage status = new TestPage();
            status.Add(new LevelSubscriber(5, "Power", "W", "F1", 0.1, 0, false, 2));
            status.Add(new AlarmArraySubscriber(6, "Alarms", 0)).AddItem("Fan");
            status.Add(new StringSubscriber(7, "Site"));
            TestPage t = new TestPage();
            EventList s = t.Add(new EventList());
            Details d = t.Add(new Details(status.Page));
            // The answer lists channels as a 2-byte number, a 2-byte length and the data, as
            // Device.Write builds it: 0xfff0 for channel 5, 0x01 for channel 6 and one zero byte
            // for channel 7.
            byte[] answer = { 5, 0, 2, 0, 0xf0, 0xff, 6, 0, 1, 0, 0x01, 7, 0, 1, 0, 0 };

            t.Send(14, Records(1000, 101));
            // An answer that comes before any request leaves the dialog hidden.
            t.Send(50, answer);
            Assert.False(d.Dialog.Visible);
            TestPage.Click(s.GetControl(), "Details");
            // With no event selected, Details writes nothing.
            Assert.Empty(t.Writes);
            TestPage.Find<ListBox>(s.GetControl()).SelectedIndex = 0;
            TestPage.Click(s.GetControl(), "Details");
            // The request carries the selected event's record. The answer fills the dialog through
            // the status page: 0xfff0 is -16, so Power shows -1.6 W, and bit 0 names Fan.
            t.Send(50, answer);

            Assert.Equal(50, t.Writes.Single().Key);
            Assert.Equal(Records(1000, 101), t.Writes.Single().Value);
            Assert.True(d.Dialog.Visible);
            Assert.Equal("Event details", d.Dialog.Text);
            Assert.Equal(new[] { "Transmitter A - 1970-01-01 00:16:40 Alarm", "Power: -1.6 W", "Fan" },
                         TestPage.Lines(TestPage.Find<TextBox>(d.Dialog).Text));
            // Close only hides the dialog; it is not disposed.
            TestPage.Click(d.Dialog, "Close");
            Assert.False(d.Dialog.Visible);
            Assert.False(d.Dialog.IsDisposed);
        }
    }
}
