/*
 * Carries the text typed into InputDialog to its OnInputReady handlers.
 */
using System;

namespace gui
{
    public class InputStrEventArgs : EventArgs
    {
        public string Value;

        public InputStrEventArgs(string value)
        {
            Value = value;
        }
    }
}
