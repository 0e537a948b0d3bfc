/*
 * Holds several text-like value types: plain null-terminated strings, a password field, and IPv4
 * and MAC addresses formatted from raw bytes. The string and address types turn typed text back
 * into bytes through the base helpers BytesToData and AddressToData. The password type never shows
 * received data; it only opens a change dialog from the button or a double-click.
 */
using System;
using System.Windows.Forms;
using System.Resources;
using System.Text;
using System.Globalization;


namespace gui
{
    public class StringSubscriber : ValueSubscriber
    {
        protected int maxlen;

        public StringSubscriber(int ch_id, string caption, int maxlen, bool changeable)
            : base(ch_id, caption, changeable)
        {
            // A maxlen of -1, as set by the caption-only constructor, turns off the length check.
            this.maxlen = maxlen;
            lblValue.AutoEllipsis = true;
            lblValue.AutoSize = false;
            dataOut.Name = caption;
            dataOut.Type = "STRING";
        }

        public StringSubscriber(int ch_id, string caption, int maxlen)
            : base(ch_id, caption, true)
        {
            this.maxlen = maxlen;
            lblValue.AutoEllipsis = true;
            lblValue.AutoSize = false;
            dataOut.Name = caption;
            dataOut.Type = "STRING";
        }

        public StringSubscriber(int ch_id, string caption)
            : base(ch_id, caption)
        {
            maxlen = -1;
            lblValue.AutoEllipsis = true;
            lblValue.AutoSize = false;
            dataOut.Name = caption;
            dataOut.Type = "STRING";
        }

        /// <summary>
        /// Terminates the caller's buffer in place at the first NUL within length-1 bytes, or else
        /// at the final byte, before converting it with the default ANSI code page.
        /// </summary>
        public override unsafe string GetValueString(void* data, ushort length)
        {
            ((sbyte *)data)[Module1.strnlen((sbyte *)data, (uint)length - 1)] = 0;
            return new string((sbyte *)data);
        }

        protected override unsafe void SubscriberEvent(object sender, GetEventArgs e)
        {
            if (!e.Error) {
                // Needs at least two bytes, because a one-byte payload can only be the terminator;
                // anything shorter is reported as "ERROR". The exported value is wrapped in double
                // quotes.
                if (e.DataLen - 1 > 0) {
                    sbyte *s = (sbyte *)e.Data;
                    s[Module1.strnlen(s, (uint)e.DataLen - 1)] = 0;
                    lblValue.Text = new string(s);
                    
                    dataOut.Value = "\"" + lblValue.Text + "\"";
                    return;
                }
            }
            dataOut.Value = "ERROR" ;
        }

        protected override unsafe int StringToData(string s, void** data)
        {
            // The length is counted in UTF-16 characters, so the encoded byte count can differ.
            // The appended NUL sends the text as a terminated string.
            if (maxlen >= 0 && s.Length > maxlen) {
                MessageBox.Show("Text too long (Maximum is "+maxlen+" characters)", "Failure",
                                MessageBoxButtons.OK, MessageBoxIcon.Exclamation);
                return -1;
            }

            return BytesToData(Encoding.Default.GetBytes(s + "\0"), data);
        }
    }

    public partial class PasswordSubscriber : ValueSubscriber
    {
        protected ChangePasswordDialog dialog;

        public PasswordSubscriber(uint ch_id, string caption)
            : base((int)ch_id, caption, true, true)
        {
            lblValue.AutoEllipsis = true;
            lblValue.AutoSize = false;
            dataOut.Name = caption;
            dataOut.Type = "PASSWORD";

            btnChange.Click += new System.EventHandler(this.Label_Click);
            new ToolTip().SetToolTip(btnChange, "Click to change this value");
            dialog = new ChangePasswordDialog();

            lblValue.DoubleClick += new System.EventHandler(this.Label_Click);
            dialog.OnPasswordChange += new PasswordEventHandler(this.PasswordChange);
            new ToolTip().SetToolTip(lblValue, "Double-click to change this value");
        }

        protected override void SubscriberEvent(object sender, GetEventArgs e)
        {
            // Any incoming data closes an open change dialog and blanks the value, so the received
            // password is never shown.
            if (dialog != null && dialog.Visible) dialog.Close();
            lblValue.Text = "";
            dataOut.Value = null;
        }

        protected override void SubscriberReset(Object sender, GetEventArgs e)
        {
            lblValue.Text = "";
            dataOut.Value = null;
        }

        protected void Label_Click(Object sender, EventArgs e)
        {
            if (dialog != null && !dialog.Visible)
            {
                dialog.ShowDialog(lblValue.FindForm());
            }
        }
    }

    public class IPSubscriber : ValueSubscriber
    {
        public IPSubscriber(int ch_id, string caption, bool changeable)
            : base(ch_id, caption, changeable)
        {
            lblValue.AutoEllipsis = true;
            lblValue.AutoSize = false;
            dataOut.Name = caption;
            dataOut.Type = "IP";
        }

        protected unsafe override void SubscriberEvent(object sender, GetEventArgs e)
        {
            if (e.Error)
            {
                dataOut.Value = "ERROR";
                return;
            }

            byte* data = (byte*)e.Data;
            if (e.DataLen >= 4)
            {
                string sep = ".";
                lblValue.Text = *data + sep + *(data + 1) + sep + *(data + 2) + sep + *(data + 3);
                dataOut.Value = lblValue.Text;
            }
        }

        protected override unsafe int StringToData(string s, void** data)
        {
            // Splits on '.', and NumberStyles.None allows only plain decimal digits in each of the
            // four parts.
            return AddressToData(s, '.', NumberStyles.None, 4, data);
        }
    }

    public class MACSubscriber : ValueSubscriber
    {
        public MACSubscriber(int ch_id, string caption)
            : base(ch_id, caption, true)
        {
            lblValue.AutoEllipsis = true;
            lblValue.AutoSize = false;
            dataOut.Name = caption;
            dataOut.Type = "MAC";
        }

        protected unsafe override void SubscriberEvent(object sender, GetEventArgs e)
        {
            if (e.Error)
            {
                dataOut.Value = "ERROR";
                return;
            }

            byte* data = (byte*)e.Data;
            if (e.DataLen >= 6)
            {
                // Each byte becomes two uppercase hex digits, joined by colons; for example, 0x0A
                // gives "0A".
                string[] parts = new string[6];
                for (int i = 0; i < 6; i++)
                    parts[i] = data[i].ToString("X2");
                lblValue.Text = string.Join(":", parts);
                dataOut.Value = lblValue.Text;
            }
        }

        protected override unsafe int StringToData(string s, void** data)
        {
            // AllowHexSpecifier reads each of the six parts as hex digits without a "0x" prefix.
            return AddressToData(s, ':', NumberStyles.AllowHexSpecifier, 6, data);
        }
    }
}
