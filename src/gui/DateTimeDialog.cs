/*
 * A modal picker shown to the second; ShowDateTime loads the given value and raises
 * OnDateTimeSelection with the picked value only when the dialog closes with OK.
 */
using System;
using System.Windows.Forms;

namespace gui
{
    /// <summary>
    /// Asks for a date and time
    /// </summary>
    public class DateTimeDialog : OkCancelDialog
    {
        protected DateTimePicker picker;

        public event DateTimeEventHandler OnDateTimeSelection;

        public DateTimeDialog() : base("Set date and time", 70)
        {
            picker = new DateTimePicker();
            picker.Format = DateTimePickerFormat.Custom;
            picker.CustomFormat = "yyyy-MM-dd HH:mm:ss";
            AddRow(picker);
        }

        public void ShowDateTime(Form owner, DateTime value)
        {
            picker.Value = value;
            if (ShowDialog(owner) == DialogResult.OK && OnDateTimeSelection != null)
                OnDateTimeSelection(this, new DateTimeEventArgs(picker.Value));
        }
    }
}
