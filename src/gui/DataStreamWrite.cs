/*
 * Collects subscribers and, when closed, writes each one's data as a comma-separated line before
 * closing the underlying stream. ReadyPercent drops subscribers that are unavailable or have empty
 * data, then reports the share of the remaining ones whose data is valid.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;
using System.IO;

namespace gui
{
	/// <summary>
	/// Handles data stream to comma-separated lines. Don't forget Close method! :)
	/// </summary>
	public class DataStreamWrite : StreamWriter
	{
		public DataStreamWrite(List<Subscriber> subs, Stream stream) : base(stream)
		{ this.subs = new List<Subscriber>(); this.subs.AddRange(subs); }

		public float ReadyPercent()
		{
			int ready = 0;

			// i advances only when an entry is kept, because RemoveAt shifts the next entry into
			// slot i.
			for(int i = 0; i < this.subs.Count; )
			{
				WriteBackData wbd = this.subs[i].GetData();
				if(this.subs[i].IsAvailable() && !wbd.IsEmpty())
				{
					if(wbd.IsValid()) ready++;
					i++;
				}
				else this.subs.RemoveAt(i);
			}

			// Three valid out of four kept gives 75; an empty list reports 100.
			if(this.subs.Count > 0) return (float)(ready * 100.0 / this.subs.Count);
			else return 100;
		}

		/// <summary>
		/// Serializes the givven infos and closes the stream
		/// </summary>
		public override void Close()
		{
			WriteBackData wbd;
			for(int i = 0; i < this.subs.Count; i++)
			{
				wbd = this.subs[i].GetData();

				if(!wbd.IsEmpty() && wbd.IsValid())
				{
					string sep = ",";
					this.WriteLine(wbd.Section + sep + wbd.Name + sep + wbd.Type + sep + wbd.Value);
				}
			}
			// Called after the lines are written, so they reach the stream before it closes.
			base.Close();
		}
		
		#region // members
		protected List<Subscriber> subs;
		#endregion // members
	}
}
