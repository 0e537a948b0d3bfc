/*
 * Shows one picture from the gui.gui resources, named by imageName, centered in a one-cell pane.
 */
using System.Windows.Forms;
using System.Drawing;
using System.Resources;
using System.Reflection;

namespace gui
{
    public class ImageSubscriber : Subscriber
    {
        protected PictureBox pictureBox;

        public ImageSubscriber(string imageName)
        {
            pictureBox = new PictureBox();
            pictureBox.AutoSize = true;
            pictureBox.SizeMode = PictureBoxSizeMode.AutoSize;
            pictureBox.Anchor = AnchorStyles.None;

            ResourceManager rm = new ResourceManager("gui.gui", Assembly.GetExecutingAssembly());
            // GetObject returns null for an unknown name, which leaves the picture box empty.
            pictureBox.Image = (Image)rm.GetObject(imageName);

            pane.ColumnCount = 1;
            pane.ColumnStyles.Add(new ColumnStyle());
            pane.RowCount = 1;
            pane.RowStyles.Add(new RowStyle());
            pane.Controls.Add(pictureBox);
            pictureBox.Invalidate();
        }
    }
}
