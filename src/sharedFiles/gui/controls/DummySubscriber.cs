/*
 * A placeholder subscriber. A positive height turns off auto-sizing and fixes the pane to that
 * height; otherwise the pane keeps its defaults.
 */
using System.Windows.Forms;

namespace gui
{
    public class DummySubscriber : Subscriber
    {
        public DummySubscriber(int height)
        {
            if (height > 0)
            {
                pane.AutoSize = false;
                pane.Height = height;
            }           
        }

        public DummySubscriber() { }
    }
}
