/*
 * Shows caption as a centered, bold heading. size is added to the label's default font size, so 0
 * keeps the normal size.
 */
using System.Windows.Forms;
using System.Drawing;

namespace gui
{
    public class HeadlineSubscriber : Subscriber
    {
        protected Label lbl;

        public HeadlineSubscriber(string caption, float size)
        {
            lbl = new Label();
            lbl.Text = caption;
            lbl.AutoSize = true;
            lbl.Padding = new Padding(2);
            lbl.TextAlign = ContentAlignment.MiddleCenter;
            lbl.Dock = DockStyle.Fill;
            // A negative size makes the text smaller, but the sum must stay above zero or the Font
            // constructor throws.
            lbl.Font = new Font(lbl.Font.FontFamily, lbl.Font.Size + size, FontStyle.Bold);

            pane.ColumnCount = 1;
            pane.ColumnStyles.Add(new ColumnStyle());
            pane.RowCount = 1;
            pane.RowStyles.Add(new RowStyle());
            pane.Controls.Add(lbl);
        }
    }
}
