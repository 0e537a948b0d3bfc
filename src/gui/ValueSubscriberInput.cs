using System;
using System.Globalization;
using System.Runtime.InteropServices;
using System.Windows.Forms;

namespace gui
{
    public abstract partial class ValueSubscriber
    {
        /// <summary>
        /// Writes the value typed into the input dialog
        /// </summary>
        protected unsafe void InputReady(object sender, InputStrEventArgs e)
        {
            void* data = null;
            // A positive length means data holds a block from Marshal.AllocHGlobal. It is freed
            // right after OnSet, so handlers must copy any bytes they keep.
            int length = StringToData(e.Value, &data);
            if (length > 0)
            {
                raise_OnSet(this, new SetEventArgs(GetChannel(), data, (ushort)length));
                Marshal.FreeHGlobal((IntPtr)data);
            }
        }

        /// <summary>
        /// Parses count numbers separated by sep (an IP or MAC address) into as many bytes
        /// </summary>
        /// <returns>count, or -1 after telling the user that s is no such address</returns>
        protected static unsafe int AddressToData(string s, char sep, NumberStyles style, int count, void** data)
        {
            string[] parts = s.Trim().Split(sep);
            byte[] b = new byte[count];
            // The part count is checked first. "02:00:00:00:00" has 5 parts, so it fails for a MAC
            // of 6.
            bool ok = parts.Length == count;
            for (int i = 0; ok && i < count; i++)
                ok = parts[i].Length > 0 && byte.TryParse(parts[i], style, CultureInfo.InvariantCulture, out b[i]);
            if (!ok)
            {
                MessageBox.Show("Illegal address format", "Failure",
                                MessageBoxButtons.OK, MessageBoxIcon.Exclamation);
                return -1;
            }

            return BytesToData(b, data);
        }

        /// <summary>
        /// Copies b into data allocated with Marshal.AllocHGlobal
        /// </summary>
        /// <returns>The length of b</returns>
        protected static unsafe int BytesToData(byte[] b, void** data)
        {
            // The caller owns this block and must free it with Marshal.FreeHGlobal.
            void* d = (void*)Marshal.AllocHGlobal(b.Length);
            Marshal.Copy(b, 0, (IntPtr)d, b.Length);
            *data = d;
            return b.Length;
        }
    }
}
