using System;
using System.Windows.Forms;
using System.Drawing;

using nir;


namespace gui
{
	/// <summary>
	/// Displays string in a panel with graphical styles.
	/// If you want to use, must override SubscriberEvent
	/// </summary>
	public abstract partial class ValueSubscriber : Subscriber
	{
		#region // functions
		/// <summary>
		/// Constructor: most complex one
		/// </summary>
		/// <param name="ch_id">Subscribing channel</param>
		/// <param name="caption">A caption of to be indicated. The caption will be static</param>
		/// <param name="changeable">If set to true, a change button is added. Clicking it opens the input dialog, (as well as DoubleClicking the value)</param>
		/// <param name="customDialog">Use own input dialog. If changeable is set to false, this will just be ignored.</param>
		public ValueSubscriber(int ch_id, string caption, bool changeable, bool customDialog) : base(ch_id)
		{ ValueSubscriberInit(caption, changeable, customDialog); }
		/// <summary>
		/// Use built-in InputDialog for value changing.
		/// </summary>
		/// <param name="ch_id">Subscribing channel</param>
		/// <param name="caption">A caption of to be indicated. The caption will be static</param>
		/// <param name="changeable">If set to true, a change button is added. Clicking it opens the input dialog, (as well as DoubleClicking the value)</param>
		public ValueSubscriber(int ch_id, string caption, bool changeable) : base(ch_id)
		{ ValueSubscriberInit(caption, changeable, false); }
		/// <summary>
		/// Minimal constructor
		/// </summary>
		/// <param name="ch_id">Subscribing channel</param>
		/// <param name="caption">To be indicated caption</param>
		public ValueSubscriber(int ch_id, string caption) : base(ch_id)
		{ ValueSubscriberInit(caption, false, false); }

		public override string GetName() { return lblName.Text; }
		
		/// <summary>
		/// Closes an open input dialog, then clears both the display and the stored value.
		/// </summary>
		protected override void SubscriberReset(object sender, GetEventArgs e)
		{
			if(inp != null && inp.Visible) inp.Close();
			lblValue.Text = "";
			dataOut.Value = null;
		}

		protected void Label_Click(object sender, EventArgs e)
		{
			// Does nothing when no built-in dialog exists (custom dialog or read-only), or when
			// the dialog is already open.
			if(inp != null && !inp.Visible) inp.ShowInput(lblValue.FindForm(), lblName.Text, lblValue.Text);
		}
		#endregion // functions

		#region // virtual functions
		/// <summary>
		/// The default returns 0 and leaves data untouched, so derived classes do the actual
		/// conversion.
		/// </summary>
		protected virtual unsafe int StringToData(string s, void** data)
		{
			return 0;
		}
		#endregion // vritual functions


		#region // init functions
		private void ValueSubscriberInit(string caption, bool changeable, bool customDialog)
		{
			lblName = new Label();
			lblName.AutoSize = true;
			lblName.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
			lblName.Padding = new Padding(2);
			lblName.Dock = DockStyle.Fill;
			lblName.Text = caption;
			lblName.Font = FontCaption.GetFont();

			lblValue = new Label();
			lblValue.TextAlign = System.Drawing.ContentAlignment.MiddleRight;
			lblValue.AutoSize = true;
			lblValue.Dock = DockStyle.Fill;
			lblValue.Text = "";
			lblValue.BorderStyle = BorderStyle.Fixed3D;
			lblValue.Padding = new Padding(2);
			lblValue.BackColor = Color.Black;
			lblValue.ForeColor = Color.FromArgb(180, 255, 140);
			lblValue.Font = FontValue.GetFont();

			if(changeable)
			{
				btnChange = new Button();
				btnChange.AutoSize = true;
				btnChange.AutoSizeMode = AutoSizeMode.GrowAndShrink;
				btnChange.Dock = DockStyle.Fill;
				btnChange.Text = "...";
				
				// Padding is a struct, so both variables are independent copies of the value
				// label's margin.
				Padding padVal, padBtn;
				padVal = padBtn = lblValue.Margin;
				// Zeroing the facing margins makes the value label and the "..." button touch.
				padVal.Right = 0; padBtn.Left = 0;
				lblValue.Margin = padVal; btnChange.Margin = padBtn;
				
				// With a custom dialog, the button gets no click handler and inp stays null. The
				// derived class must connect its own dialog.
				if(!customDialog)
				{
					btnChange.Click += Label_Click;
					ToolTip tipChange = new ToolTip();
					tipChange.SetToolTip(btnChange, "Click to change this value");
				
					inp = new InputDialog();
					lblValue.DoubleClick += Label_Click;
					inp.OnInputReady += InputReady;
					
					ToolTip tipValue = new ToolTip();
					tipValue.SetToolTip(lblValue, "Double-click to change this value");
				}
			}
			else
			{ ToolTip tipValue = new ToolTip(); tipValue.SetToolTip(lblValue, "This value is read-only"); }

			// The value column takes all spare width, and the button column autosizes to the "..."
			// button.
			if(changeable==false) this.pane.ColumnCount = 1; else this.pane.ColumnCount = 2;
			this.pane.ColumnStyles.Add(new ColumnStyle(SizeType.Percent, 100));
			if(changeable==true) this.pane.ColumnStyles.Add(new ColumnStyle());

			this.pane.RowCount = 2;
			this.pane.RowStyles.Add(new RowStyle());
			this.pane.RowStyles.Add(new RowStyle());
			
			this.pane.Controls.Add(lblName);
			this.pane.Controls.Add(lblValue);
			if(changeable)
			{
				this.pane.Controls.Add(btnChange);
				// The name spans both columns, so the value and the button share the second row.
				this.pane.SetColumnSpan(lblName, 2);
			}

			pane.Blink = true;
		}
		#endregion // init function

		#region // members
		protected Label lblName, lblValue;
		protected Button btnChange;
		protected InputDialog inp;
		#endregion // members
	}
}
