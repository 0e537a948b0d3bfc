/*
 * A LevelSubscriber that reads its value on get_ch_id but stores set_ch_id in the inherited
 * SetChannel, so reading and writing can use different channels.
 */
using System.Windows.Forms;

namespace gui
{
    public class CalibrationSubscriber : LevelSubscriber
    {
        public CalibrationSubscriber(int get_ch_id, int set_ch_id, string caption, string unit,
            string fmt, double scaler, double offset, double minVal, double maxVal,
            bool isUnsigned, int size)
            : base(get_ch_id, caption, unit, fmt, scaler, offset, minVal, maxVal, isUnsigned, size)
        {
            SetChannel = set_ch_id;
        }
    }
}
