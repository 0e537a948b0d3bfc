/*
 * Sortable record of one event-log entry: a seconds timestamp, a roll counter, a numeric cause and
 * that cause's text. The instance operators order entries by Secs, then RollCnt, then Cause, and
 * CompareTo is built on them. The static comparers give other sort keys that can be passed as
 * Comparison delegates. ToString renders Secs as UTC seconds since 1970, using the shared Fmt
 * pattern.
 */
using System;

namespace gui
{
    public class EventlogItemCache : IComparable<EventlogItemCache>
    {
        public uint Secs;
        public ushort RollCnt;
        public ushort Cause;

        public string CauseString;

        public bool op_Equality(EventlogItemCache other)
        {
            return (Secs == other.Secs && RollCnt == other.RollCnt && Cause == other.Cause);
        }

        public bool op_GreaterThan(EventlogItemCache other)
        {
            if (Secs > other.Secs) return true;
            else if (Secs == other.Secs)
            {
                if (RollCnt > other.RollCnt) return true;
                else if (RollCnt == other.RollCnt)
                {
                    if (Cause > other.Cause) return true;
                }
            }

            return false;
        }

        public bool op_LessThan(EventlogItemCache other)
        {
            if (Secs < other.Secs) return true;
            else if (Secs == other.Secs)
            {
                if (RollCnt < other.RollCnt) return true;
                else if (RollCnt == other.RollCnt)
                {
                    if (Cause < other.Cause) return true;
                }
            }

            return false;
        }

        /// <summary>
        /// Asks the other item, so -1 means this item sorts first. For Secs 5 against Secs 9 the
        /// other item is greater, giving -1; items equal in all three fields give 0.
        /// </summary>
        public virtual int CompareTo(EventlogItemCache other)
        {
            if (other.op_GreaterThan(this)) return -1;
            if (other.op_LessThan(this)) return 1;

            return 0;
        }

        /// <summary>
        /// Looks only at Secs and then RollCnt, so entries that differ just in Cause compare equal.
        /// For example, (10, 2) against (10, 1) returns 1.
        /// </summary>
        public static int CompareByTimestamp(EventlogItemCache x, EventlogItemCache y)
        {
            if (x.Secs > y.Secs) return 1;
            else if (x.Secs == y.Secs)
            {
                if (x.RollCnt > y.RollCnt) return 1;
                else if (x.RollCnt == y.RollCnt) return 0;
            }
            return -1;
        }

        public static int CompareByTimestampAsc(EventlogItemCache x, EventlogItemCache y)
        {
            // Negating the result puts later timestamps ahead of earlier ones.
            return -CompareByTimestamp(x, y);
        }

        public static int CompareByCause(EventlogItemCache x, EventlogItemCache y)
        {
            // Ascending order
            if (x.Cause > y.Cause) return 1;
            if (x.Cause < y.Cause) return -1;
            return 0;
        }

        public static int CompareByCauseThenTimestamp(EventlogItemCache x, EventlogItemCache y)
        {
            // Ascending order
            if (x.Cause > y.Cause) return 1;
            else if (x.Cause < y.Cause) return -1;
            else return CompareByTimestamp(x, y);
        }

        /// <summary>
        /// Causes ascend, but within one cause the negated timestamp comparison puts the latest
        /// entry first.
        /// </summary>
        public static int CompareByCauseThenTimestampAsc(EventlogItemCache x, EventlogItemCache y)
        {
            if (x.Cause > y.Cause) return 1;
            else if (x.Cause < y.Cause) return -1;
            else return -CompareByTimestamp(x, y);
        }

        /// <summary>
        /// Shared format string used by every ToString call.
        /// </summary>
        public static string Fmt;

        public override string ToString()
        {
            DateTime dt = new DateTime(1970, 1, 1, 0, 0, 0, DateTimeKind.Utc);
            dt = dt.AddSeconds(Secs);
            return dt.ToString(Fmt) + " " + CauseString;
        }
    }
}
