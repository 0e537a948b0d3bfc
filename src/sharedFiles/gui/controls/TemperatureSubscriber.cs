/*
 * A LevelSubscriber in °C over a 4-byte value. It also listens to unit_ch, keeps the scaler in
 * AddScaler and starts with RawDataSize 0.
 */
using System;
using System.Windows.Forms;

namespace gui
{
    public class TemperatureSubscriber : LevelSubscriber
    {
        protected double AddScaler;
        protected UInt32 RawData;
        protected UInt16 RawDataSize;

        public TemperatureSubscriber(int ch_id, int unit_ch, string caption, double scaler, string fmt)
            : base(ch_id, caption, "°C", fmt, scaler, 0, false, 4)
        {
            Channels.Add(unit_ch);
            RawDataSize = 0;
            AddScaler = scaler;
        }
    }
}
