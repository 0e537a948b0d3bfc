/*
 * Saves and restores channel settings as a tab-separated text file. Saving writes one line per
 * cached channel with its number, title and bytes as uppercase hex. Restoring parses such a file
 * into InputCache, skipping malformed lines, and then lets the user pick entries in the select
 * dialog, or warns when no line parsed.
 */
using System;
using System.IO;
using System.Text;
using System.Globalization;
using System.Windows.Forms;
using System.ComponentModel;
using System.Collections.Generic;
using System.Runtime.InteropServices;

namespace gui
{
	/// <summary>
	/// The settings file: a line a channel, holding channel, title and data as hex, tab-separated
	/// </summary>
	public partial class DumpSubscriber
	{
		private partial class Cache
		{
			/// <summary>
			/// Keeps a copy of the data in place of the one before
			/// </summary>
			public unsafe void Update(void* data, ushort size)
			{
				// Releases the data kept before and then keeps its own copy, so the caller's
				// buffer may go away after the call.
				ReleaseData();
				this.data = (void*)Marshal.AllocHGlobal(size);
				Buffer.MemoryCopy(data, this.data, size, size);
				this.size = size;
			}
		}

		public void Button_Save_Click(object sender, EventArgs e) { dlgSave.ShowDialog(this.pane.FindForm()); }

		public unsafe void Save_FileOk(object sender, CancelEventArgs e)
		{
			using(StreamWriter w = new StreamWriter(dlgSave.FileName))
			{
				foreach(Cache c in ChannelCache)
				{
					StringBuilder hex = new StringBuilder();
					// Two uppercase hex digits per byte: bytes 0x10, 0x20 give "1020", and no
					// bytes give an empty third field.
					for(int i = 0; i < c.GetSize(); i++) hex.Append(((byte*)c.GetData())[i].ToString("X2"));
					w.WriteLine(c.GetChannel() + "\t" + c.GetTitle() + "\t" + hex);
				}
			}
		}

		public unsafe void Restore_FileOk(object sender, CancelEventArgs e)
		{
			InputCache.Clear();
			List<string> items = new List<string>();
			foreach(string line in File.ReadAllLines(dlgOpen.FileName))
			{
				string[] f = line.Split('\t');
				int ch;
				// A stray text line is ignored rather than ending the restore.
				if(f.Length != 3 || !int.TryParse(f[0], out ch) || f[2].Length % 2 != 0) continue;

				byte[] data = new byte[f[2].Length / 2];
				bool ok = true;
				for(int i = 0; ok && i < data.Length; i++)
					ok = byte.TryParse(f[2].Substring(2 * i, 2), NumberStyles.AllowHexSpecifier, CultureInfo.InvariantCulture, out data[i]);
				// One bad pair such as "1G" drops the whole line.
				if(!ok) continue;

				fixed(byte* p = data) InputCache.Add(new Cache(ch, f[1], p, (ushort)data.Length));
				// items runs parallel to InputCache, so a selection index names the same entry in
				// both; an untitled channel 7 is listed as "Channel 7".
				items.Add(f[1] != "" ? f[1] : "Channel " + ch);
			}

			if(InputCache.Count == 0)
				MessageBox.Show("The file holds no settings", "Restore settings", MessageBoxButtons.OK, MessageBoxIcon.Exclamation);
			else
				dlgSelect.ShowSelect(this.pane.FindForm(), items);
		}
	}
}
