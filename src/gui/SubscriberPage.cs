using System;
using System.Windows.Forms;
using System.Collections.Generic;

namespace gui
{
	/// <summary>
	/// Page composed of well-determined(fixed) subscribers
	/// </summary>
	public class SubscriberPage : TabPage
	{
		/// <summary>
		/// Generates a page from given parameters
		/// Events are connected automatically, but the size of subscribers are not designated.
		/// </summary>
		/// <param name="title">Name of the tab page</param>
		/// <param name="rows">Number of rows of the grid. Each subscriber will be placed like zig-zag way. Not 0</param>
		/// <param name="columns">Number of columns of the grid. Not 0.</param>
		/// <param name="grow">The row index to be expanded, 0-indexed. Set it -1 if don't want to expand any row</param>
		public SubscriberPage(string title, int rows, int columns, int grow)
		{
			InitSubscriberPage(title);

			statusLayout.ColumnCount = columns;
			for(int i = 0; i < columns; i++)
			{
				// Columns share the width equally. For example, 4 columns get 25 percent each.
				statusLayout.ColumnStyles.Add(new ColumnStyle(SizeType.Percent, 100f / columns));
			}

			statusLayout.RowCount = rows;
			for(int i = 0; i < rows; i++)
			{
				// Only the grow row takes the remaining height, and the other rows autosize. A
				// grow of -1 or one outside 0..rows-1 expands nothing.
				if(grow == i) statusLayout.RowStyles.Add(new RowStyle(SizeType.Percent, 100f));
				else statusLayout.RowStyles.Add(new RowStyle());
			}
		}
		/// <summary>
		/// Generates a page from given parameters
		/// Events are connected automatically, but the size of subscribers are not designated.
		/// The page will be expanded as needed for newly allocated subscribers.
		/// </summary>
		/// <param name="title">Name of the tab page</param>
		/// <param name="rows">Number of rows of the grid. Each subscriber will be placed like zig-zag way. Not 0</param>
		/// <param name="columns">Number of columns of the grid. Not 0.</param>
		public SubscriberPage(string title, int rows, int columns)
		{
			InitSubscriberPage(title);

			statusLayout.ColumnCount = columns;
			for(int i = 0; i < columns; i++)
			{
				statusLayout.ColumnStyles.Add(new ColumnStyle(SizeType.Percent, 100f / columns));
			}

			statusLayout.RowCount = rows;
			// Counts down, but it only adds rows-many autosize rows, the same as counting up.
			for(int i = rows; i > 0; i--)
			{
				statusLayout.RowStyles.Add(new RowStyle());
			}
		}
		/// <summary>
		/// Generates a page from given parameters
		/// Events are connected automatically, but the size of subscribers are not designated.
		/// The page will be expanded as needed for newly allocated subscribers.
		/// </summary>
		/// <param name="title">Name of the tab page</param>
		public SubscriberPage(string title)
		{
			InitSubscriberPage(title);
		}

		/// <summary>
		/// Initializes necessary member variables.
		/// </summary>
		/// <param name="title">Title of the page</param>
		private void InitSubscriberPage(string title)
		{
			// "Status" becomes "tabStatus". Pages with equal titles get equal Names.
			this.Name = "tab" + title;
			this.Text = title;
			
			this.UseVisualStyleBackColor = true;

			statusLayout = new TableLayoutPanel();

			statusLayout.Dock = DockStyle.Fill;
			statusLayout.AutoSize = true;
			// The panel fits its contents in both directions while still docked to fill the page.
			statusLayout.AutoSizeMode = AutoSizeMode.GrowAndShrink;
			
			this.Controls.Add(statusLayout);

			Subscribers = new List<Subscriber>();
		}

		/// <summary>
		/// Refreshes the channel subscriptions of all subscribers on this page
		/// </summary>
		/// <param name="ClearOldSubscription">True if need to clear all old subscriptions and relsubscribe all; false if just makes subscription sustain</param>
		/// <param name="InvalidateData">True if need the data to be refreshed, which leaves the item 'valid'</param>
		public void GotActive(bool ClearOldSubscription, bool InvalidateData)
		{
			// Unsubscribing happens before the new request, so with true only the current
			// subscribers' channels stay subscribed. Either event may have no handler.
			if(ClearOldSubscription && OnUnsubscribeAllChannels != null) OnUnsubscribeAllChannels(this);

			List<int> ch_ids = new List<int>();
			for(int i = 0; i < Subscribers.Count; i++)
			{
				// Channel IDs are not de-duplicated, so subscribers sharing a channel list it more
				// than once.
				ch_ids.AddRange(Subscribers[i].GetChannels());
				// Clears each subscriber's stored value before the subscription request is sent.
				if(InvalidateData) Subscribers[i].GetData().Value = null;
			}
			if(OnSubscribeChannels != null) OnSubscribeChannels(this, ch_ids);
		}

		///<inheritdoc cref="GotActive(bool, bool)"/>
		public virtual void GotActive()
		{
			// Resubscribes from scratch but keeps the stored values.
			GotActive(true, false);
		}

		#region // on events
		public event SetEventHandler OnSet;
		public event UnsubscribeAllChannelsHandler OnUnsubscribeAllChannels;
		public event SubscribeChannelsHandler OnSubscribeChannels;
		public event EventHandler OnTick;
		protected event GetEventHandler OnGet;
		#endregion // on events
		
		#region // handlers
		/// <summary>
		/// Called by other classes (typically <see cref="Serial"/>), and calls OnGet event.
		/// Should be assigned the Settable event as its handlers
		/// </summary>
		/// <param name="sender">Object that raises the event</param>
		/// <param name="e">Structure the <see cref="Info"/>set in the sender object</param>
		public void GetEvent(object sender, GetEventArgs e) { if(OnGet != null) OnGet(sender, e); }
		/// <summary>
		/// Should be assigned the Subscriber's OnSet event as its handlers
		/// Calls OnSet event
		/// </summary>
		/// <param name="sender"></param>
		/// <param name="e">Attached information</param>
		public void SetEvent(object sender, SetEventArgs e) { if(OnSet != null) OnSet(sender, e); }
		/// <summary>
		/// Timer, called once in about every 0.1 second.
		/// Calls OnTick event.
		/// </summary>
		/// <param name="sender">Object that raises the event</param>
		/// <param name="e">Attached information</param>
		public void Tick(object sender, EventArgs e) { if(OnTick != null) OnTick(sender, e); }
		#endregion
		
		/// <summary>
		/// Adds subscriber into the page and automaticallt subscribes the message
		/// </summary>
		/// <param name="s">Pointer to the new subscriber object</param>
		public void AddSubscriber(Subscriber s)
		{ AddSubscriber(s, 1, 1); }
		/// <summary>
		/// Adds subscriber into the page and automatically subscribes the message
		/// </summary>
		/// <param name="s">Pointer to the new subscriber object</param>
		/// <param name="colspan">Width(in columns) to be occupied by the subscriber</param>
		public void AddSubscriber(Subscriber s, int colspan) { AddSubscriber(s, colspan, 1); }
		/// <summary>
		/// Adds subscriber into the page and automatically subscribes the message
		/// </summary>
		/// <param name="s">Pointer to the new subscriber object</param>
		/// <param name="colspan">Width(in columns) to be occupied by the subscriber</param>
		/// <param name="rowspan">Height(in rows) to be occupied by the subscriber</param>
		public void AddSubscriber(Subscriber s, int colspan, int rowspan)
		{
			// Connects incoming packets, outgoing sets and the timer tick.
			OnGet += s.SubscriberRawEvent;
			s.OnSet += this.SetEvent;
			this.OnTick += s.Tick;
			Subscribers.Add(s);

			// This becomes the first field of each line DataStreamWrite writes on Close.
			s.GetData().Section = this.Text;

			// The table places each control in the next free cell, row by row. CreateControl then
			// forces the control to be created at once.
			this.statusLayout.Controls.Add(s.GetControl()); // for rendering
			s.GetControl().CreateControl();

			// Spans of 1 are the table default, so they are not set.
			if(colspan > 1) this.statusLayout.SetColumnSpan(s.GetControl(), colspan);
			if(rowspan > 1) this.statusLayout.SetRowSpan(s.GetControl(), rowspan);
		}
		/// <summary>
		/// Removes subscriber from the page
		/// </summary>
		/// <param name="s">A pointer to the subscriber to be removed</param>
		public void RemoveSubscriber(Subscriber s)
		{
			this.statusLayout.Controls.Remove(s.GetControl());
			Subscribers.Remove(s);
		}
		/// <summary>
		/// Adds hidden subscriber: Not rendered, but functions without even defining its size.
		/// </summary>
		/// <param name="s">The object to be added</param>
		public void AddHiddenSubscriber(Subscriber s)
		{
			// A hidden subscriber only receives packets: it has no OnSet, no OnTick and no
			// control. Its channels are still requested in GotActive.
			OnGet += s.SubscriberRawEvent;
			Subscribers.Add(s);
		}
		/// <summary>
		/// Removes the hidden subscriber from the subscriber list
		/// </summary>
		/// <param name="s">The object to be removed</param>
		public void RemoveHiddenSubscriber(Subscriber s) { Subscribers.Remove(s); }

		/// <summary>
		/// Getter of the Subscribers[] for external use. Operations can break the data.
		/// </summary>
		/// <returns>The list of Subscriber's poitners</returns>
		public List<Subscriber> GetSubscriberList() { return Subscribers;}

		#region // members
		/// <summary>
		/// Layout of the subscribers. Better that it's related with <see cref="Subscribers"/>[n].GetControl.Location
		/// </summary>
		protected TableLayoutPanel statusLayout;
		/// <summary>
		/// Indicates all Subscriber objects belong to this page
		/// </summary>
		protected List<Subscriber> Subscribers;
		#endregion // members
	}
}
