using System;

namespace gui
{
    /// <summary>
    /// A write asked for. Data is valid during the OnSet call only: a handler that keeps it copies it.
    /// </summary>
    public unsafe class SetEventArgs : EventArgs
    {
        public int Channel;
        public void* Data;
        public ushort DataLen;

        public SetEventArgs(int channel, void* data, ushort dataLen)
        {
            Channel = channel;
            Data = data;
            DataLen = dataLen;
        }
    }
}
