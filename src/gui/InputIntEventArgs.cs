/*
 * Carries an integer; ListDialog uses it for the chosen item's index.
 */
using System;

namespace gui
{
    public class InputIntEventArgs : EventArgs
    {
        public int Value;

        public InputIntEventArgs(int value)
        {
            Value = value;
        }
    }
}
