/*
 * A button subscriber that keeps its own unmanaged copy of the given bytes and raises OnSet with
 * them on SetChannel at each click. The channel joins Channels only when subscribe is true, and
 * the pane holds the button alone in one full-width cell.
 */
using System;
using System.Windows.Forms;
using System.Runtime.InteropServices;

namespace gui
{
    /// <summary>
    /// A button that writes its data on its channel when clicked
    /// </summary>
    public class ButtonSubscriber : Subscriber, IDisposable
    {
        protected Button btn;
        private unsafe void* data;
        private ushort dataLen;

        public unsafe ButtonSubscriber(int ch_id, string caption, void* data, ushort dataLen, bool subscribe)
        {
            SetChannel = ch_id;
            if (subscribe)
                Channels.Add(ch_id);

            // Copies the caller's bytes into memory this object owns, so the caller may reuse its
            // buffer after construction; Dispose frees this copy.
            this.data = (void*)Marshal.AllocHGlobal(dataLen);
            Buffer.MemoryCopy(data, this.data, dataLen, dataLen);
            this.dataLen = dataLen;

            btn = new Button();
            btn.Anchor = AnchorStyles.None;
            btn.AutoSize = true;
            btn.Text = caption;
            btn.Click += Button_Click;

            pane.ColumnCount = 1;
            pane.ColumnStyles.Add(new ColumnStyle(SizeType.Percent, 100));
            pane.RowCount = 1;
            pane.RowStyles.Add(new RowStyle());
            pane.Controls.Add(btn);
        }

        protected unsafe void Button_Click(object sender, EventArgs e)
        {
            raise_OnSet(this, new SetEventArgs(SetChannel, data, dataLen));
        }

        protected virtual unsafe void Dispose(bool disposing)
        {
            if (data != null)
                Marshal.FreeHGlobal((IntPtr)data);
            // Nulling data after freeing makes a second Dispose do nothing.
            data = null;
        }

        public void Dispose() { Dispose(true); GC.SuppressFinalize(this); }
    }
}
