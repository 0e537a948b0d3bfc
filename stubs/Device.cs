// Stand-in for the transmitter that the program talks to over its serial link (the device is not
// here). It keeps the bytes of each channel, sends them for the channels a page subscribes, and
// stores and answers what the pages write.
using System;
using System.Collections.Generic;
using System.Linq;
using gui;

namespace example
{
    public class Device
    {
        private readonly Dictionary<int, byte[]> store = new Dictionary<int, byte[]>();
        private readonly HashSet<int> subscribed = new HashSet<int>();
        private readonly int detailsChannel;
        private readonly List<int> progressChannels;

        public event GetEventHandler OnGet;

        /// <param name="detailsChannel">Answers a write with a records snapshot of every stored channel</param>
        /// <param name="progressChannels">Answer a write with a progress from 0 to 100 %, 10 % a Tick</param>
        public Device(int detailsChannel, IEnumerable<int> progressChannels)
        {
            this.detailsChannel = detailsChannel;
            this.progressChannels = progressChannels.ToList();
        }

        public void Preset(int channel, params byte[] data)
        {
            store[channel] = data;
        }

        public void Subscribe(object sender, List<int> channels)
        {
            foreach (int ch in channels)
            {
                subscribed.Add(ch);
                if (store.ContainsKey(ch))
                    Send(ch, store[ch], false);
            }
        }

        public void UnsubscribeAll(object sender)
        {
            subscribed.Clear();
            Send(0, new byte[0], true);
        }

        public unsafe void Write(object sender, SetEventArgs e)
        {
            byte[] data = new byte[e.DataLen];
            for (int i = 0; i < data.Length; i++)
                data[i] = ((byte*)e.Data)[i];

            if (e.Channel == detailsChannel)
            {
                List<byte> records = new List<byte>();
                foreach (KeyValuePair<int, byte[]> ch in store)
                {
                    records.AddRange(BitConverter.GetBytes((ushort)ch.Key));
                    records.AddRange(BitConverter.GetBytes((ushort)ch.Value.Length));
                    records.AddRange(ch.Value);
                }
                Send(e.Channel, records.ToArray(), false);
            }
            else
            {
                store[e.Channel] = progressChannels.Contains(e.Channel) ? new byte[] { 0 } : data;
                Send(e.Channel, store[e.Channel], false);
            }
        }

        public void Tick(object sender, EventArgs e)
        {
            foreach (int ch in progressChannels)
            {
                if (store.ContainsKey(ch) && store[ch][0] < 100)
                {
                    store[ch] = new byte[] { (byte)(store[ch][0] + 10) };
                    Send(ch, store[ch], false);
                }
            }
        }

        private unsafe void Send(int channel, byte[] data, bool reset)
        {
            if (OnGet == null)
                return;
            // subscribers may write into the data they get, so each gets a copy
            byte[] copy = (byte[])data.Clone();
            fixed (byte* p = copy)
                OnGet(this, new GetEventArgs(channel, p, (ushort)copy.Length) { Reset = reset });
        }
    }
}
