/*
 * Sends a firmware file to the device in blocks of up to 256 bytes, one per reply. A click reads
 * the whole file, locks the controls and sends the first block. Each later SubscriberEvent ends
 * the run on an error, ends it once every byte is out, or else moves the progress bar and sends
 * the next block. The programming flag makes replies outside a run do nothing, and Tick animates
 * the status text meanwhile.
 */
using System;
using System.IO;

namespace gui
{
    public partial class BootloaderSubscriber
    {
        protected const int BlockSize = 256;
        protected byte[] firmware;
        protected int sent;
        protected bool programming;

        /// <summary>
        /// Starts sending the chosen file, one block after the device's answer to the one before
        /// </summary>
        protected void Button_Click(object sender, EventArgs e)
        {
            firmware = File.ReadAllBytes(txtFile.Text);
            sent = 0;
            programming = true;
            btn.Enabled = txtFile.Enabled = btnBrowse.Enabled = false;
            progress.Value = 0;
            lblStatus.Text = "Programming";
            SendBlock();
        }

        protected unsafe void SendBlock()
        {
            int start = sent;
            // sent moves on before the block goes out; a 600-byte file goes as 256, 256 and 88
            // bytes, while an empty file sends one 0-byte block whose reply ends the run as Done.
            int length = Math.Min(BlockSize, firmware.Length - start);
            sent += length;
            fixed (byte* p = firmware)
                raise_OnSet(this, new SetEventArgs(GetChannel(), p + start, (ushort)length));
        }

        protected override void SubscriberEvent(object sender, GetEventArgs e)
        {
            if (!programming)
                return;
            if (e.Error)
                Finish("Failed");
            else if (sent >= firmware.Length)
            {
                progress.Value = 100;
                Finish("Done");
            }
            else
            {
                // The long product keeps large files from overflowing: 512 of 600 bytes shows 85.
                progress.Value = (int)(100L * sent / firmware.Length);
                SendBlock();
            }
        }

        protected void Finish(string status)
        {
            programming = false;
            lblStatus.Text = status;
            btn.Enabled = txtFile.Enabled = btnBrowse.Enabled = true;
        }

        public override void Tick(object sender, EventArgs e)
        {
            base.Tick(sender, e);
            if (programming)
            {
                dots = (dots + 1) % 4;
                lblStatus.Text = "Programming" + new string('.', dots);
            }
        }
    }
}
