/*
 * Shows a one-byte index as the matching text in Items, which AddItem fills in index order. When
 * changeable, double-clicking the value or pressing btnChange opens ListDialog on the current
 * index, and the dialog's OnInputReady goes to InputReady. dataOut carries the shown text in
 * quotes. A reset closes any open dialog and blanks the value.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;

namespace gui
{
    public partial class ListSubscriber : ValueSubscriber
    {
        /// <summary>
        /// Last index received; it is 0 until data arrives and is preselected when the dialog
        /// opens.
        /// </summary>
        protected byte Current;
        protected List<string> Items;
        protected ListDialog dlg;

        public ListSubscriber(int ch_id, string caption, bool changeable) : base(ch_id, caption, changeable, true)
        {
            Items = new List<string>();
            if (changeable)
            {
                dlg = new ListDialog();
                lblValue.DoubleClick += Label_Click;
                dlg.OnInputReady += InputReady;
                ToolTip tp_lhs = new ToolTip();
                tp_lhs.SetToolTip(this.lblValue, "Double-click to change this value");

                btnChange.Click += Label_Click;
                ToolTip tp_rhs = new ToolTip();
                tp_rhs.SetToolTip(this.btnChange, "Click to change this value");
            }
            else
            {
                ToolTip tp_lhs = new ToolTip();
                tp_lhs.SetToolTip(this.lblValue, "This value is read-only");
            }

            dataOut.Type = "SELECTION";
            dataOut.Name = caption;
        }

        public void AddItem(string s)
        {
            Items.Add(s);
        }

        /// <summary>
        /// Reads only the first byte, whatever length says; an index past the end of Items gives
        /// "Out of range".
        /// </summary>
        public unsafe override string GetValueString(void* data, ushort length)
        {
            byte c = *(byte*)data;
            if (c >= Items.Count)
                return "Out of range";
            else
                return Items[c];
        }

        protected unsafe override void SubscriberEvent(object sender, GetEventArgs e)
        {
            if (e.Error)
            {
                dataOut.Value = "ERROR";
                return;
            }

            // Replies of any other length are ignored and keep the old text.
            if (e.DataLen == 1)
            {
                Current = *(byte*)e.Data;

                if (Current >= Items.Count)
                    lblValue.Text = "Out of range";
                else
                    lblValue.Text = Items[Current];

                dataOut.Value = "\"" + lblValue.Text + "\"";
            }
        }

        protected override void SubscriberReset(object sender, GetEventArgs e)
        {
            if (dlg != null && dlg.Visible)
                dlg.Close();

            lblValue.Text = "";
            dataOut.Value = null;
        }

        // This event will popup a dialog with a message and list of available
        // options.
        protected void Label_Click(object sender, EventArgs e)
        {
            // Skipped while the dialog is already visible, so repeated clicks open it only once.
            if (dlg != null && dlg.Visible == false)
            {
                dlg.ShowInput(lblValue.FindForm(), Items, Current);
            }
        }
    }
}
