/*
 * Fills and acts on the event log list. SubscriberEvent adds the records of each device reply to
 * Entries, skipping ones already held, names each cause and sorts; ShowEntries then rebuilds the
 * list box and status from Entries. A reset empties Entries and shows a loading text instead. The
 * buttons save the entries as CSV, ask the device to clear its log, show the selected event
 * through the page's EventlogDetailsSubscriber, or print.
 */
using System;
using System.IO;
using System.Linq;
using System.Drawing;
using System.Drawing.Printing;
using System.Windows.Forms;
using System.ComponentModel;

namespace gui
{
    public partial class EventListSubscriber
    {
        /// <summary>
        /// Adds the events of 8-byte records (uint Secs, ushort RollCnt, ushort Cause) not yet in the list
        /// </summary>
        protected unsafe override void SubscriberEvent(object sender, GetEventArgs e)
        {
            // An error reply leaves the entries as they are.
            if (e.Error)
                return;

            byte* data = (byte*)e.Data;
            // Only whole records are read: a 20-byte reply gives records at 0 and 8, and its last
            // 4 bytes are dropped.
            for (int i = 0; i + 8 <= e.DataLen; i += 8)
            {
                EventlogItemCache item = new EventlogItemCache();
                item.Secs = *(uint*)(data + i);
                item.RollCnt = *(ushort*)(data + i + 4);
                item.Cause = *(ushort*)(data + i + 6);
                // A record equal to an entry already held is skipped, so a repeated reply adds no
                // duplicates.
                if (Entries.Exists(x => x.op_Equality(item)))
                    continue;

                int c = item.Cause - offset;
                // With offset 1 and four causes, cause 1 maps to Causes[0], while cause 9 falls
                // outside and reads "Cause 9".
                item.CauseString = (c >= 0 && c < Causes.Count) ? Causes[c] : "Cause " + item.Cause;
                Entries.Add(item);
            }
            Entries.Sort(Sorter);
            ShowEntries();
        }

        protected override void SubscriberReset(object sender, GetEventArgs e)
        {
            Entries.Clear();
            ShowEntries();
            lblStatus.Text = "Loading...";
        }

        protected void ShowEntries()
        {
            listEvents.BeginUpdate();
            listEvents.Items.Clear();
            listEvents.Items.AddRange(Entries.ToArray());
            listEvents.EndUpdate();
            lblStatus.Text = Entries.Count + " events";
            btnSave.Enabled = Entries.Count > 0;
        }

        public void Button_Save_Click(object sender, EventArgs e)
        {
            saveFile.ShowDialog(pane.FindForm());
        }

        public void FileOk(object sender, CancelEventArgs e)
        {
            using (StreamWriter w = new StreamWriter(saveFile.FileName))
            {
                w.WriteLine("Time,Cause");
                foreach (EventlogItemCache item in Entries)
                {
                    // Times are written in UTC, not local time, formatted with Fmt.
                    DateTime dt = new DateTime(1970, 1, 1, 0, 0, 0, DateTimeKind.Utc).AddSeconds(item.Secs);
                    w.WriteLine(dt.ToString(Fmt) + "," + item.CauseString);
                }
            }
        }

        /// <summary>
        /// Asks the device to clear its log
        /// </summary>
        public unsafe void Button_Clear_Click(object sender, EventArgs e)
        {
            // A null pointer with length 0 is the clear request; the local list is emptied at
            // once, without waiting for a reply.
            raise_OnSet(this, new SetEventArgs(GetChannel(), null, 0));
            Entries.Clear();
            ShowEntries();
        }

        public void Button_Details_Click(object sender, EventArgs e)
        {
            EventlogItemCache item = listEvents.SelectedItem as EventlogItemCache;
            // The details subscriber is looked up on the same page; without a selection or such a
            // subscriber the click does nothing.
            EventlogDetailsSubscriber details = GetParentPage().GetSubscriberList().OfType<EventlogDetailsSubscriber>().FirstOrDefault();
            if (item != null && details != null)
                details.ShowDetails(item);
        }

        public void Button_Print_Click(object sender, EventArgs e)
        {
            // The print position is reset on every click, so each print run starts at the first
            // line of page 1.
            printFont = new Font(FontFamily.GenericMonospace, 10);
            currentPrintLine = 0;
            currentPrintPage = 1;

            PrintDocument doc = new PrintDocument();
            doc.PrintPage += PrintPage;
            PrintDialog dlg = new PrintDialog();
            dlg.Document = doc;
            if (dlg.ShowDialog(pane.FindForm()) == DialogResult.OK)
                doc.Print();
        }
    }
}
