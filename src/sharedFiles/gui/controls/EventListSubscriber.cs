/*
 * Builds the event log panel: a caption, a list of events, and a bottom row of buttons, status
 * text and a sort toggle. Entries are kept in Entries and ordered by the current Sorter. The sort
 * button swaps between timestamp order and cause-then-timestamp order, re-sorts Entries in place
 * and redraws the list through ShowEntries. PrintPage serves as the page handler of a print job:
 * it draws a fixed five-line header and then as many entries as fit. It keeps its position in
 * currentPrintLine and currentPrintPage between calls, so each page continues where the previous
 * one stopped.
 */
using System;
using System.Windows.Forms;
using System.Drawing;
using System.Drawing.Printing;
using System.Collections.Generic;

namespace gui
{
    public class EventListBox : ListBox
    {
        public EventListBox() { }
    }

    public partial class EventListSubscriber : Subscriber
    {
        protected SaveFileDialog saveFile;
        protected string Fmt;
        protected Label lblName;
        protected EventListBox listEvents;
        protected Button btnClear;
        protected Button btnSave;
        protected Button btnDetails;
        protected Button btnPrint;
        protected Label lblStatus;
        protected Label lblSort;
        protected Button btnSort;
        /// <summary>
        /// Comparison used by Entries.Sort. It starts as timestamp order and is swapped by the sort
        /// button.
        /// </summary>
        protected Comparison<EventlogItemCache> Sorter;
        /// <summary>
        /// Cause texts, filled in order by AddCause.
        /// </summary>
        protected List<string> Causes;
        protected List<EventlogItemCache> Entries;
        protected Font printFont;
        /// <summary>
        /// Index into Entries of the next entry to print. PrintPage advances it, so it must point
        /// at the first entry before a print job starts.
        /// </summary>
        protected int currentPrintLine;
        /// <summary>
        /// Number printed in the page header; PrintPage increments it after each page.
        /// </summary>
        protected int currentPrintPage;
        protected int offset;

        /// <summary>
        /// The subscriber listens to ch_id + 4, not to ch_id itself.
        /// </summary>
        public EventListSubscriber(int ch_id, string caption, string fmt, int offset)
            : base(ch_id + 4)
        {
            Causes = new List<string>();
            Fmt = fmt;
            Entries = new List<EventlogItemCache>();
            // Fmt is static on EventlogItemCache, so all items share it and the fmt of the last
            // constructed subscriber wins.
            EventlogItemCache.Fmt = fmt;
            this.offset = offset;

            // --- Save file dialog ---
            saveFile = new SaveFileDialog();
            saveFile.Filter = "CSV file|*.csv";
            saveFile.Title = "Store eventlog";
            saveFile.FileOk += FileOk;
            // --------------------

            // --- Label that holds the name ---
            lblName = new Label();
            lblName.AutoSize = true;
            lblName.TextAlign = ContentAlignment.MiddleLeft;
            lblName.Padding = new Padding(2);
            lblName.Dock = DockStyle.Fill;
            lblName.Text = caption;
            // ---------------------

            // --- Eventlist --

            // Label that holds the event status (Loading..., x entries, etc.)
            lblStatus = new Label();
            lblStatus.AutoSize = true;
            lblStatus.TextAlign = ContentAlignment.MiddleLeft;
            lblStatus.Padding = new Padding(2);
            lblStatus.Dock = DockStyle.Fill;
            lblStatus.Text = "Loading...";

            // Eventlist
            listEvents = new EventListBox();
            listEvents.BackColor = SystemColors.Window;
            listEvents.Dock = DockStyle.Fill;

            // Save event button
            btnSave = new Button();
            btnSave.Size = new Size(80, 23);
            btnSave.Text = "Save events";
            // Saving starts disabled.
            btnSave.Enabled = false;
            btnSave.Click += Button_Save_Click;
            ToolTip tp_save = new ToolTip();
            tp_save.SetToolTip(this.btnSave, "Click to choose a file for the event log");

            // Clear event button
            btnClear = new Button();
            btnClear.Size = new Size(80, 23);
            btnClear.Text = "Clear events";
            btnClear.Click += Button_Clear_Click;
            ToolTip tp_clear = new ToolTip();
            tp_clear.SetToolTip(this.btnClear, "Click to clear all events");

            // Details on event
            btnDetails = new Button();
            btnDetails.Size = new Size(80, 23);
            btnDetails.Text = "Details";
            btnDetails.Click += Button_Details_Click;
            ToolTip tp_details = new ToolTip();
            tp_details.SetToolTip(this.btnDetails, "Click to view transmitter state at time of selected event");

            // Print event button
            btnPrint = new Button();
            btnPrint.Size = new Size(80, 23);
            btnPrint.Text = "Print";
            btnPrint.Click += Button_Print_Click;
            ToolTip tp_print = new ToolTip();
            tp_print.SetToolTip(this.btnPrint, "Click to print events");

            // Seven columns so the bottom row holds Clear, Save, Details, Print, the status label,
            // the sort label and the sort button. Column 4, where lblStatus lands, takes all spare
            // width.
            pane.ColumnCount = 7;
            pane.ColumnStyles.Add(new ColumnStyle());
            pane.ColumnStyles.Add(new ColumnStyle());
            pane.ColumnStyles.Add(new ColumnStyle());
            pane.ColumnStyles.Add(new ColumnStyle());
            pane.ColumnStyles.Add(new ColumnStyle(SizeType.Percent, 100.0f));
            pane.ColumnStyles.Add(new ColumnStyle());
            pane.ColumnStyles.Add(new ColumnStyle());

            pane.RowCount = 3;
            pane.RowStyles.Add(new RowStyle());
            // The middle row, which holds the list, takes all spare height; the name row and the
            // button row are sized to their content.
            pane.RowStyles.Add(new RowStyle(SizeType.Percent, 100.0f));
            pane.RowStyles.Add(new RowStyle());

            // Controls fill cells in the order added. Because lblName and listEvents span all
            // seven columns, they occupy rows 0 and 1, and the next seven controls form row 2.
            pane.Controls.Add(lblName);
            pane.Controls.Add(listEvents);
            pane.Controls.Add(btnClear);
            pane.Controls.Add(btnSave);
            pane.Controls.Add(btnDetails);
            pane.Controls.Add(btnPrint);
            pane.Controls.Add(lblStatus);

            // Sort order
            lblSort = new Label();
            lblSort.AutoSize = true;
            lblSort.TextAlign = ContentAlignment.MiddleRight;
            lblSort.Dock = DockStyle.Fill;
            lblSort.Text = "Sort by";
            btnSort = new Button();
            btnSort.Size = new Size(80, 23);
            btnSort.Text = "Timestamp";
            btnSort.Click += Button_Sort_Click;
            pane.Controls.Add(lblSort);
            pane.Controls.Add(btnSort);

            pane.SetColumnSpan(lblName, 7);
            pane.SetColumnSpan(listEvents, 7);


            // The default sort matches the starting "Timestamp" caption.
            Sorter = EventlogItemCache.CompareByTimestampAsc;
        }

        public void AddCause(string s)
        {
            Causes.Add(s);
        }

        /// <summary>
        /// The button caption names the active sort key and doubles as the toggle state, so any
        /// caption change must keep these exact strings.
        /// </summary>
        public void Button_Sort_Click(object sender, EventArgs e)
        {
            if (btnSort.Text == "Timestamp")
            {
                btnSort.Text = "Cause";
                Sorter = EventlogItemCache.CompareByCauseThenTimestampAsc;
            }
            else
            {
                btnSort.Text = "Timestamp";
                Sorter = EventlogItemCache.CompareByTimestampAsc;
            }

            Entries.Sort(Sorter);
            ShowEntries();
        }

        public unsafe void PrintPage(object sender, PrintPageEventArgs ev)
        {
            Rectangle layout = ev.MarginBounds;
            float xpos = layout.Left;
            float ypos = layout.Top;

            float maxLines = layout.Height / printFont.GetHeight(ev.Graphics);

            string Header = Application.ProductName;
            var headerloc = printFont.GetHeight(ev.Graphics) * 0 + ypos;
            ev.Graphics.DrawString(Header, printFont, Brushes.Black, xpos, headerloc, new StringFormat());

            // Second header line: page title, site name, print time and page number.
            string Details = GetParentPage().Text + " for site " + new string(Module1.gui_site_name) + " - Printed at ";
            Details += DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss") + " - Page " + Convert.ToString(currentPrintPage);
            headerloc = printFont.GetHeight(ev.Graphics) * 1 + ypos;
            ev.Graphics.DrawString(Details, printFont, Brushes.Black, xpos, headerloc, new StringFormat());

            // An empty line drawn at row 2 as a spacer.
            string Space = "";
            headerloc = printFont.GetHeight(ev.Graphics) * 2 + ypos;
            ev.Graphics.DrawString(Space, printFont, Brushes.Black, xpos, headerloc, new StringFormat());

            string Columns = "Time of Event       Root Cause";
            headerloc = printFont.GetHeight(ev.Graphics) * 3 + ypos;
            ev.Graphics.DrawString(Columns, printFont, Brushes.Black, xpos, headerloc, new StringFormat());

            string Dashes = "-------------------------------------------------------";
            headerloc = printFont.GetHeight(ev.Graphics) * 4 + ypos;
            ev.Graphics.DrawString(Dashes, printFont, Brushes.Black, xpos, headerloc, new StringFormat());

            int add = 5;
            string line;
            // add and fcount both count rows from 5. fcount bounds the loop against maxLines, and
            // add places each line.
            for (float fcount = 5f; fcount < maxLines; add++, fcount++)
            {
                // Stops early on the last page when the entries run out.
                if (currentPrintLine >= Entries.Count) break;
                line = Entries[currentPrintLine++].ToString();
                headerloc = printFont.GetHeight(ev.Graphics) * add + ypos;
                ev.Graphics.DrawString(line, printFont, Brushes.Black, xpos, headerloc, new StringFormat());
            }

            currentPrintPage += 1;
            // Tells the print job to call PrintPage again while entries remain.
            if (currentPrintLine < Entries.Count)
            {
                ev.HasMorePages = true;
            }
            else
            {
                ev.HasMorePages = false;
            }
        }
    }
}
