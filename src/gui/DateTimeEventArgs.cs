/*
 * Carries the value chosen in DateTimeDialog to its OnDateTimeSelection handlers.
 */
using System;

namespace gui
{
    public class DateTimeEventArgs : EventArgs
    {
        public DateTime Value;

        public DateTimeEventArgs(DateTime value)
        {
            Value = value;
        }
    }
}
