using System;

namespace gui
{
    /// <summary>
    /// Device data for one channel. Reset: the link was reset, every subscriber clears.
    /// </summary>
    public unsafe class GetEventArgs : EventArgs
    {
        public int Channel;
        public void* Data;
        public ushort DataLen;
        public bool Error;
        public bool Reset;

        public GetEventArgs(int channel, void* data, ushort dataLen)
        {
            Channel = channel;
            Data = data;
            DataLen = dataLen;
        }
    }
}
