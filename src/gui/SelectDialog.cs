/*
 * A modal checklist; ShowSelect reloads the given items, all checked, and on OK raises OnSelect
 * with the positions of the checked ones.
 */
using System.Collections.Generic;
using System.Windows.Forms;

namespace gui
{
    /// <summary>
    /// Asks which of a list of items to take; all are checked at first
    /// </summary>
    public class SelectDialog : OkCancelDialog
    {
        protected CheckedListBox lstItems;

        public event SubscriberSelectEventHandler OnSelect;

        public SelectDialog() : base("Choose settings", 200)
        {
            lstItems = new CheckedListBox();
            lstItems.CheckOnClick = true;
            lstItems.Height = 150;
            AddRow(lstItems);
        }

        public void ShowSelect(Form owner, List<string> items)
        {
            lstItems.Items.Clear();
            foreach (string item in items)
                lstItems.Items.Add(item, true);
            if (ShowDialog(owner) == DialogResult.OK && OnSelect != null)
            {
                List<int> selection = new List<int>();
                // CheckedIndices run in ascending list order, and with nothing checked an empty
                // list is still raised.
                foreach (int i in lstItems.CheckedIndices)
                    selection.Add(i);
                OnSelect(this, new SubscriberSelectEventArgs(selection));
            }
        }
    }
}
