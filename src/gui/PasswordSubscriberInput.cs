/*
 * Sends a new password to the subscriber's channel as a zero-terminated byte string whose length
 * counts the terminator, so "abc" goes as 4 bytes, pinned only for the OnSet call.
 */
using System.Text;

namespace gui
{
    public partial class PasswordSubscriber
    {
        /// <summary>
        /// Writes the new password and a 0
        /// </summary>
        protected unsafe void PasswordChange(object sender, PasswordEventArgs e)
        {
            byte[] b = Encoding.Default.GetBytes(e.Password + "\0");
            fixed (byte* p = b)
                raise_OnSet(this, new SetEventArgs(GetChannel(), p, (ushort)b.Length));
        }
    }
}
