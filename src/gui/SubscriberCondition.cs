using System;
using System.Collections.Generic;
using System.Windows.Forms;

namespace gui
{
	/// <summary>
	/// Check if all conditions are ready then calls RawAction
	/// </summary>
	public abstract class SubscriberCondition
	{
		/// <summary>
		/// Constructor: Storing list of subscribers
		/// </summary>
		/// <param name="ch_id">Channel that is waited and should call the event</param>
		/// <param name="subs">List of subscriber which will be iterated</param>
		public SubscriberCondition(int ch_id, List<Subscriber> subs)
		{
			Channel = ch_id;
			// Stored by reference, so later changes the caller makes to the list are seen here.
			Subscribers = subs;
		}

		/// <summary>
		/// Getter
		/// </summary>
		/// <returns>The managed channel ID</returns>
		public int GetChannel() { return Channel; }
		/// <summary>
		/// If occurred packet's channel matches managed channel, Update will be called
		/// </summary>
		/// <param name="sender">Object that raised the event</param>
		/// <param name="e">Paramater data</param>
		public virtual void RawUpdate(object sender, GetEventArgs e)
		{
			// Packets for any other channel are ignored, so Update only ever sees the managed
			// channel.
			if(e.Channel == Channel)
				Update(sender, e);
		}

		#region // abstract
		/// <summary>
		/// Updates while all conditions are met
		/// </summary>
		/// <param name="sender">Objects that raised the event</param>
		/// <param name="e">Parameter</param>
		protected abstract void Update(object sender, GetEventArgs e);
		#endregion // abstract

		#region // members
		protected int Channel;
		protected List<Subscriber> Subscribers;
		#endregion // members
	}
}
