/*
 * Turns raw 1-, 2- or 4-byte integers into scaled readings (scaler * raw + offset) with an
 * optional unit, and turns typed text back into raw bytes. Size and isUnsigned decide how the
 * payload is widened to a uint, and two raw sentinel values show as "n/a" and "inf". The limits
 * minVal and maxVal feed both the input hint and input validation; a 0 to 0 pair means no range
 * was given. Every constructor passes through LevelSubscriberInit.
 */
using System;
using System.Windows.Forms;
using System.Drawing;
using System.Resources;
using System.Globalization;
using System.Runtime.InteropServices;

namespace gui
{
    public class LevelSubscriber : ValueSubscriber
    {
        protected string unit ;
        protected string fmt ;
        protected double scaler ;
        protected double offset ;
        protected double minVal ;
        protected double maxVal ;
        protected bool isUnsigned ;
        /// <summary>
        /// Byte width of the raw value. Only 1, 2 and 4 are decoded; other widths give "n/a" on
        /// display and -1 on input.
        /// </summary>
        protected int Size;
        
        public LevelSubscriber(int ch_id, string caption, string unit, string fmt,
                               double scaler, double offset, double minVal, double maxVal, bool isUnsigned, int size)
            : base(ch_id, caption, true)
        {
            LevelSubscriberInit(unit, fmt, scaler, offset, minVal, maxVal, isUnsigned, size);
        }

        public LevelSubscriber(int ch_id, string caption, string unit, string fmt,
                               double scaler, double offset, double minVal, double maxVal)
            : base(ch_id, caption, true)
        {
            LevelSubscriberInit(unit, fmt, scaler, offset, minVal, maxVal, false, 4);
        }

        public LevelSubscriber(int ch_id, string caption, string unit, string fmt,
                               double scaler, double offset, bool isUnsigned, int size)
            : base(ch_id, caption)
        {
            LevelSubscriberInit(unit, fmt, scaler, offset, 0, 0, isUnsigned, size);
        }
        

        public LevelSubscriber(int ch_id, string caption, string unit, string fmt,
                               double scaler, double offset)
            : base(ch_id, caption)
        {
            LevelSubscriberInit(unit, fmt, scaler, offset, 0, 0, false, 4);
        }

        public LevelSubscriber(int ch_id, string caption, int size, bool changeable)
            : base(ch_id, caption, changeable)
        {
            // Raw-count form: format "G", scale 1, offset 0, range 1 to 65536 (0x10000).
            LevelSubscriberInit("", "G", 1, 0, 1, 0x10000, false, size);
        }

        public bool UpdateMinMax(double minVal, double maxVal)
        {
            // Changes nothing and returns false when either the current or the new range is 0 to
            // 0. A subscriber built without limits therefore never gains them here, and limits
            // cannot be cleared this way.
            if ((this.minVal == 0 && this.maxVal == 0) || (minVal == 0 && maxVal == 0))
                return false;

            this.minVal = minVal;
            this.maxVal = maxVal;
            if (inp != null)
                inp.SetHint("Input range: "+minVal.ToString(fmt)+" to "+maxVal.ToString(fmt)+" "+unit);

            return true;
        }
        
        public override unsafe string GetValueString(void* data, ushort length)
        {
            uint v;
            switch(Size) {
            case 1:
                // A signed narrow value is sign-extended before the uint cast. For example, sbyte
                // -1 becomes 0xFFFFFFFF, and the later (int) cast turns it back into -1.
                v = isUnsigned ? *(byte*)data : (uint)*(sbyte*)data;
                break;
            case 2:
                v = isUnsigned ? *(ushort*)data : (uint)*(short*)data;
                break;
            case 4:
                v = *(uint*)data;
                break;
                
            default:
                return "n/a";
            }
            // The sentinels are compared after widening, so with Size 1 or 2 they cannot match: a
            // sign-extended short lies between 0xFFFF8000 and 0x7FFF.
            if (v == 0x80000000)
                return "n/a";
            if (v == 0x7fffffff)
                return "inf";

            string s;
            if (isUnsigned)
                s = ((scaler * v) + offset).ToString(fmt);
            else
                s = ((scaler * (int)v) + offset).ToString(fmt);
            
            return unit == "" ? s : s+" "+unit;
        }

        public override bool IsLevelSubscriber()
        { return true; }

        /// <summary>
        /// Decodes the same way as GetValueString but writes to the label and dataOut. An error, or
        /// a payload shorter than Size, sets dataOut to "ERROR" and leaves the label as it was.
        /// </summary>
        protected override unsafe void SubscriberEvent(object sender, GetEventArgs e)
        {
            if (!e.Error) {
                uint v;
                if (e.DataLen >= Size) {
                    switch(Size) {
                    case 1:
                        v = isUnsigned ? *(byte *)e.Data : (uint)*(sbyte *)e.Data;
                        break;
                    case 2:
                        v = isUnsigned ? *(ushort *)e.Data : (uint)*(short *)e.Data;
                        break;
                    case 4:
                        v = *(uint *)e.Data;
                        break;
                    default:
                        lblValue.Text = "n/a";
                        dataOut.Value = lblValue.Text;
                        return;
                    }
                    
                    if (v == 0x80000000)
                        lblValue.Text = "n/a";
                    else if (v == 0x7fffffff)
                        lblValue.Text = "inf";
                    else {
                        string s;
                        if (isUnsigned)
                            s = ((scaler * v) + offset).ToString(fmt, CultureInfo.CurrentCulture);
                        else
                            s = ((scaler * (int)v) + offset).ToString(fmt, CultureInfo.CurrentCulture);
                        lblValue.Text = unit == "" ? s : s+" "+unit;
                    }
                    dataOut.Value = lblValue.Text;
                    return;
                }
            }
            dataOut.Value = "ERROR" ;
        }

        /// <summary>
        /// Reverses the display conversion. It strips a trailing unit, parses the text, checks the
        /// range and computes raw = round((d - offset) / scaler). The raw value goes into a new
        /// unmanaged buffer of Size bytes, returned through *data. The return value is that byte
        /// count, or -1 after a message box. The buffer is not freed here.
        /// </summary>
        protected override unsafe int StringToData(string s, void** data)
        {
            uint val;

            // Remove unit
            if (unit != "" && s.Length >= unit.Length) {
                if (s.Substring(s.Length - unit.Length) == unit) {
                    s = s.Substring(0, s.Length - unit.Length);
                }
            }

            double d;
            // A null provider means the current culture, so the decimal and thousands separators
            // follow the user's locale. Currency symbols and hex digits are rejected.
            if(! double.TryParse(s, NumberStyles.AllowThousands |
                                    NumberStyles.AllowDecimalPoint |
                                    NumberStyles.AllowExponent |
                                    NumberStyles.AllowLeadingSign |
                                    NumberStyles.AllowLeadingWhite |
                                    NumberStyles.AllowTrailingWhite,
                                    null, out d)) {
                MessageBox.Show("Illegal number format", "Failure",
                                MessageBoxButtons.OK, MessageBoxIcon.Exclamation);
                return -1;
            }

            // The limits are checked in display units, before the value is converted to raw units.
            if (d > maxVal) {
                MessageBox.Show("Value too high (Maximum is "+maxVal+" "+unit+")", "Failure",
                                MessageBoxButtons.OK, MessageBoxIcon.Exclamation);
                return -1;
            }
            if (d < minVal) {
                MessageBox.Show("Value too low (Minimum is "+minVal+" "+unit+")", "Failure",
                                MessageBoxButtons.OK, MessageBoxIcon.Exclamation);
                return -1;
            }
            
            // Example: d = 12.5, offset 0 and scaler 0.1 give 125. The signed path goes through
            // int, so -3 is stored as 0xFFFFFFFD.
            if (isUnsigned)
                val = (uint)Math.Round((d - offset) / scaler);
            else
                val = (uint)(int)Math.Round((d - offset) / scaler);

            // The narrowing casts keep only the low-order bytes, so a raw value outside Size's
            // range wraps.
            switch(Size) {
            case 1:
                void* dd = (void*)Marshal.AllocHGlobal(1);
                *data = dd;
                *(sbyte*)dd = (sbyte)val;
                return 1;
                
            case 2:
                void* d2 = (void*)Marshal.AllocHGlobal(2);
                *data = d2;
                *(short*)d2 = (short)val;
                return 2;
                
            case 4:
                void* d4 = (void*)Marshal.AllocHGlobal(4);
                *data = d4;
                *(int*)d4 = (int)val;
                return 4;
            }
            return -1;
        }

        /// <summary>
        /// isUnsigned is forced off whenever a limit is negative, so a negative range always
        /// decodes and encodes as signed. The hint is set only when an input control exists and a
        /// range was given. dataOut.Name is taken from lblName's text.
        /// </summary>
        private void LevelSubscriberInit(string unit, string fmt, double scaler, double offset,
                                         double minVal, double maxVal, bool isUnsigned, int size)
        {
            this.unit = unit;
            this.fmt = fmt;
            this.scaler = scaler;
            this.offset = offset;
            this.minVal = minVal;
            this.maxVal = maxVal;
            this.isUnsigned = isUnsigned;
            if (isUnsigned && (minVal < 0 || maxVal < 0))
                this.isUnsigned = false;

            if (inp != null && (minVal != 0 || maxVal != 0))
                inp.SetHint("Input range: "+minVal.ToString(fmt)+" to "+maxVal.ToString(fmt)+" "+unit);

            Size = size;

            dataOut.Name = lblName.Text;
            dataOut.Type = "LEVEL";
        }
    }
}
