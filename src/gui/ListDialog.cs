/*
 * A modal drop-down of fixed items; ShowInput reloads the items each time, preselects the current
 * index and raises OnInputReady with the chosen index only on OK with an item selected.
 */
using System.Collections.Generic;
using System.Windows.Forms;

namespace gui
{
    /// <summary>
    /// Asks for one of a list of items
    /// </summary>
    public class ListDialog : OkCancelDialog
    {
        protected ComboBox cmbItems;

        public event InputIntEventHandler OnInputReady;

        public ListDialog() : base("Choose value", 70)
        {
            cmbItems = new ComboBox();
            cmbItems.DropDownStyle = ComboBoxStyle.DropDownList;
            AddRow(cmbItems);
        }

        public void ShowInput(Form owner, List<string> items, int current)
        {
            cmbItems.Items.Clear();
            cmbItems.Items.AddRange(items.ToArray());
            // An index past the end, such as 5 with three items, leaves nothing selected, and OK
            // then raises nothing.
            cmbItems.SelectedIndex = current < items.Count ? current : -1;
            if (ShowDialog(owner) == DialogResult.OK && cmbItems.SelectedIndex >= 0 && OnInputReady != null)
                OnInputReady(this, new InputIntEventArgs(cmbItems.SelectedIndex));
        }
    }
}
