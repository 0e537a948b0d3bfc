using System;

namespace gui
{
    public partial class DateTimeSubscriber
    {
        /// <summary>
        /// Writes the chosen time as SubscriberEvent reads it: seconds since 1970 (UTC), then hundredths
        /// </summary>
        protected unsafe void DateTime_Select(object sender, DateTimeEventArgs e)
        {
            byte* data = stackalloc byte[5];
            TimeSpan t = e.Value - new DateTime(1970, 1, 1);
            *(uint*)data = (uint)(t.Ticks / TimeSpan.TicksPerSecond);
            data[4] = (byte)(e.Value.Millisecond / 10);
            raise_OnSet(this, new SetEventArgs(GetChannel(), data, 5));
        }
    }
}
