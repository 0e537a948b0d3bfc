/*
 * Keeps the latest data of each subscribed channel in native memory and lets the user save or
 * restore it through file dialogs. The constructor builds a two-column pane with the caption
 * across the top row and the Save and Restore buttons below it. SubscriberEvent keeps one Cache
 * per channel in ChannelCache. It enables Save once the cache holds as many entries as there are
 * subscribed channels, and SubscriberReset empties the cache and disables Save again. SelectOk
 * treats the dialog's selection as indices into InputCache, raises a set event for each chosen
 * entry, then empties InputCache.
 */
using System;
using System.Windows.Forms;
using System.Collections.Generic;

using System.Runtime.InteropServices;

namespace gui
{
	/// <summary>
	/// Saves the values of several channels into a settings file and restores them
	/// </summary>
	public partial class DumpSubscriber : Subscriber
	{
		#region // members
		protected Button btnSave, btnRestore;
		protected OpenFileDialog dlgOpen;
		protected SaveFileDialog dlgSave;
		protected SelectDialog dlgSelect;
		protected Label lblName;

		/// <summary>
		/// Parallel to Channels: the entry at a channel's position becomes its section title, and
		/// channels past the end of the list get an empty title.
		/// </summary>
		protected List<string> Title;

		private partial class Cache : IDisposable
		{
			private int channel;
			/// <summary>
			/// Unmanaged block released with Marshal.FreeHGlobal; null means no block is held.
			/// </summary>
			private unsafe void* data;
			private ushort size;
			private string title;

			public unsafe Cache(int ch_id, string title, void* data, ushort size)
			{
				this.data = null; this.size = 0;
				channel = ch_id;
				this.title = title;
				Update(data, size);
			}

			private unsafe void ReleaseData()
			{
				if(data != null) Marshal.FreeHGlobal((IntPtr)data);
			}

			private unsafe void FinalizeData()
			{
				if(data != null) Marshal.FreeHGlobal((IntPtr)data);
			}

			public int GetChannel() { return channel; }
			public unsafe void* GetData() { return data; }
			public ushort GetSize() { return size; }
			public string GetTitle() { return title; }
			/// <summary>
			/// Both branches free the block only when data is non-null.
			/// </summary>
			protected virtual unsafe void Dispose(bool disposing)
			{
				if(disposing)
				{
					if(data != null) Marshal.FreeHGlobal((IntPtr)data);
				}
				else
				{
					FinalizeData();
				}
			}
			public void Dispose() { Dispose(true); GC.SuppressFinalize(this); }
		}
		/// <summary>
		/// At most one entry per channel, added or refreshed only by events without an error.
		/// </summary>
		private List<Cache> ChannelCache;
		/// <summary>
		/// Entries are addressed by list index from the select dialog's selection.
		/// </summary>
		private List<Cache> InputCache;
		#endregion
		
		#region // functions
		/// <summary>
		/// Constructor
		/// </summary>
		public DumpSubscriber(IEnumerable<int> ch_ids, string caption, List<string> title) : base(ch_ids)
		{
			ChannelCache = new List<Cache>();
			InputCache = new List<Cache>();

			this.Title = title;
			
			dlgSelect = new SelectDialog();
			dlgSelect.OnSelect += SelectOk;
			
			dlgOpen = new OpenFileDialog();
			dlgOpen.Filter = "Settings file|*.set";
			dlgOpen.Title = "Restore settings";
			dlgOpen.FileOk += Restore_FileOk;
			dlgOpen.CheckFileExists = true;
			
			dlgSave = new SaveFileDialog();
			dlgSave.Filter = "Settings file|*.set"; dlgSave.Title = "Save settings";
			dlgSave.FileOk += Save_FileOk;
			dlgSave.CheckPathExists = true;
			dlgSave.OverwritePrompt = true;

			lblName = new Label();
			lblName.AutoSize = true;
			lblName.Padding = new Padding(2);	
			lblName.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
			lblName.Dock = DockStyle.Fill;
			lblName.Text = caption;
			lblName.Font = FontCaption.GetFont();
			
			btnSave = new Button();
			btnSave.Anchor = AnchorStyles.None;
			btnSave.Size = new System.Drawing.Size(80, 23);
			btnSave.Text = "Save";
			// Stays disabled until SubscriberEvent has cached enough channels.
			btnSave.Enabled = false;
			btnSave.Click += Button_Save_Click;
			ToolTip tipSave = new ToolTip();
			tipSave.SetToolTip(btnSave, "Click to select a file");
			
			btnRestore = new Button();
			btnRestore.Anchor = AnchorStyles.None;
			btnRestore.Size = new System.Drawing.Size(80, 23);
			btnRestore.Text = "Restore";
			btnRestore.Click += Button_Restore_Click;
			ToolTip tipRestore = new ToolTip();
			tipRestore.SetToolTip(btnRestore, "Click to select a file");

			// Two equal columns: the caption spans both in row 0, and Save and Restore fill row 1
			// in the order they are added.
			this.pane.ColumnCount = 2;
			this.pane.ColumnStyles.Add(new ColumnStyle(SizeType.Percent, 50));
			this.pane.ColumnStyles.Add(new ColumnStyle(SizeType.Percent, 50));

			this.pane.RowCount = 2;
			this.pane.RowStyles.Add(new RowStyle());
			this.pane.RowStyles.Add(new RowStyle());

			this.pane.Controls.Add(lblName); this.pane.SetColumnSpan(lblName, 2);
			this.pane.Controls.Add(btnSave);
			this.pane.Controls.Add(btnRestore);
		}
		
		/// <summary>
		/// The dialog is owned by the pane's form; Restore_FileOk runs when a file is accepted.
		/// </summary>
		public void Button_Restore_Click(object sender, EventArgs e) { dlgOpen.ShowDialog(this.pane.FindForm()); }
		
		public unsafe void SelectOk(object sender, SubscriberSelectEventArgs e)
		{
			if(e.Selection.Count > 0)
			{
				for(int i = 0; i < InputCache.Count; i++)
				{
					// With Selection {0, 2} and three cached entries, entries 0 and 2 are raised
					// in list order.
					if(e.Selection.Contains(i)) raise_OnSet(this, new SetEventArgs(InputCache[i].GetChannel(), InputCache[i].GetData(), InputCache[i].GetSize()));
				}
			}
			// Cleared even when nothing was selected, so old entries are never raised twice.
			InputCache.Clear();
		}
		
		protected override unsafe void SubscriberEvent(object sender, GetEventArgs e)
		{
			int i;
			// Linear search; i ends equal to Count when the channel is not cached yet.
			for(i = 0; i < ChannelCache.Count; i++)
			{
				if(ChannelCache[i].GetChannel() == e.Channel) break;
			}
			if(i < ChannelCache.Count && !e.Error) ChannelCache[i].Update(e.Data, e.DataLen);

			if(i == ChannelCache.Count && !e.Error)
			{
				string sect = "";
				int index = Channels.IndexOf(e.Channel);
				// With Channels [5, 9] and Title ["A"], channel 9 has index 1, which is not below
				// 1, so its title stays empty.
				if(index != -1 && index < Title.Count) sect = Title[index];
				ChannelCache.Add(new Cache(e.Channel, sect, e.Data, e.DataLen));
			}

			// Compares counts only: two cached entries against two subscribed channels enables
			// Save.
			if(ChannelCache.Count >= Channels.Count) btnSave.Enabled = true;
		}
		
		protected override void SubscriberReset(object sender, GetEventArgs e)
		{
			ChannelCache.Clear();
			btnSave.Enabled = false;
		}
		#endregion // functions
	}
}
