using System.Windows.Forms;
using System.Drawing;

namespace gui
{
    public class HeadlineSubscriber : Subscriber
    {
        protected Label lbl;

        public HeadlineSubscriber(string caption, float size)
        {
            Label headline = new Label();
            headline.Text = caption;
            headline.AutoSize = true;
            headline.Padding = new Padding(2);
            headline.TextAlign = ContentAlignment.MiddleCenter;
            headline.Dock = DockStyle.Fill;
            headline.Font = new Font(headline.Font.FontFamily, (float)(headline.Font.Size + size), FontStyle.Bold);

            pane.ColumnCount = 1;
            pane.ColumnStyles.Add(new ColumnStyle());
            pane.RowCount = 1;
            pane.RowStyles.Add(new RowStyle());
            pane.Controls.Add(headline);


            lbl = headline;
        }
    }
}
