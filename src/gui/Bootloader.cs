/*
 * Builds a firmware-programming panel with a title, a progress bar, a file row and a status line
 * beside a Program button. The file row has a label, a path text box with filesystem autocomplete,
 * and a browse button. The Program button starts disabled and is enabled only while the text box
 * names an existing file. Choosing a file in the open dialog writes its path into the text box,
 * which fires the same enable check as typing does. A reset returns the panel to its idle state
 * and unlocks file entry again.
 */
using System;
using System.Windows.Forms;
using System.Drawing;
using System.Resources;
using System.ComponentModel;
using System.IO;

namespace gui
{
    public partial class BootloaderSubscriber : Subscriber
    {
        protected Button btn;
        protected Button btnBrowse;
        protected Label lblStatus;
        protected Label lblTitle;
        protected Label lblFile;
        protected TextBox txtFile;
        protected ProgressBar progress;
        protected OpenFileDialog openFile;

        protected int dots;
        
        public BootloaderSubscriber(int ch_id, string caption)
            : base(ch_id)
        {
            // One dialog is created and reused. Because CheckFileExists is set, the dialog itself
            // rejects names of files that do not exist before FileOk runs.
            openFile = new OpenFileDialog();
            openFile.FileOk += new System.ComponentModel.CancelEventHandler(this.FileOk);
            openFile.Filter = "Firmware upgrade file|*.tgz|All files|*.*";
            openFile.Title = "Load firmware";
            openFile.CheckFileExists = true;

            progress = new ProgressBar();
            progress.AutoSize = true;
            progress.Dock = DockStyle.Fill;

            lblTitle = new Label();
            lblTitle.AutoSize = true;
            lblTitle.Padding = new Padding(2);
            lblTitle.TextAlign = ContentAlignment.MiddleLeft;
            lblTitle.Dock = DockStyle.Fill;
            lblTitle.Text = caption;
            lblTitle.Font = FontCaption.GetFont();

            lblStatus = new Label();
            lblStatus.AutoSize = true;
            lblStatus.Padding = new Padding(2);
            lblStatus.TextAlign = ContentAlignment.MiddleLeft;
            lblStatus.Dock = DockStyle.Fill;
            lblStatus.Text = "";

            TableLayoutPanel filepane = new TableLayoutPanel();
            filepane.AutoSize = true;
            filepane.Dock = DockStyle.Fill;
            filepane.Padding = new Padding(0);
            filepane.Margin = new Padding(0);
            
            lblFile = new Label();
            lblFile.AutoSize = true;
            lblFile.Padding = new Padding(2);
            lblFile.TextAlign = ContentAlignment.MiddleLeft;
            lblFile.Dock = DockStyle.Fill;
            lblFile.Text = "Firmware File";

            txtFile = new TextBox();
            txtFile.AutoSize = true;
            txtFile.Dock = DockStyle.Fill;
            txtFile.Text = "";
            txtFile.AutoCompleteMode = AutoCompleteMode.SuggestAppend;
            txtFile.AutoCompleteSource = AutoCompleteSource.FileSystem;
            txtFile.TextChanged += new System.EventHandler(this.TextFile_Changed);

            btnBrowse = new Button();
            btnBrowse.AutoSizeMode = AutoSizeMode.GrowAndShrink;
            btnBrowse.Dock = DockStyle.Fill;
            btnBrowse.AutoSize = true;
            btnBrowse.Text = "...";
            btnBrowse.Click += new System.EventHandler(this.ButtonBrowse_Click);
            new ToolTip().SetToolTip(btnBrowse, "Click to choose a firmware file");

            // Padding is a struct, so these three locals are copies of lblFile's margin. Editing
            // the copies and assigning them back removes the inner gaps: the label loses its right
            // margin, the text box both side margins, and the button its left margin. The three
            // controls then sit flush in one row while the outer margins stay.
            Padding lblFileMargin = lblFile.Margin;
            Padding txtFileMargin = lblFileMargin;
            Padding btnBrowseMargin = lblFileMargin;
            lblFileMargin.Right = 0;
            txtFileMargin.Left = 0;
            btnBrowseMargin.Left = 0;
            txtFileMargin.Right = 0;
            lblFile.Margin = lblFileMargin;
            txtFile.Margin = txtFileMargin;
            btnBrowse.Margin = btnBrowseMargin;

            // The middle column takes 100 percent, so the text box absorbs any extra width while
            // the label and button columns keep their auto size. Controls.Add without a position
            // fills row 0 from left to right.
            filepane.ColumnCount = 3;
            filepane.ColumnStyles.Add(new ColumnStyle());
            filepane.ColumnStyles.Add(new ColumnStyle(SizeType.Percent, 100));
            filepane.ColumnStyles.Add(new ColumnStyle());
            filepane.RowCount = 1;
            filepane.RowStyles.Add(new RowStyle());
            filepane.Controls.Add(lblFile);
            filepane.Controls.Add(txtFile);
            filepane.Controls.Add(btnBrowse);
            
            // Starts disabled. In this code only TextFile_Changed enables it.
            btn = new Button();
            btn.Size = new System.Drawing.Size(80, 23);
            btn.AutoSize = true;
            btn.Text = "Program";
            btn.Click += new System.EventHandler(Button_Click);
            new ToolTip().SetToolTip(btn, "Click to program firmware file");
            btn.Enabled = false;
            
            // Rows 0 to 2 hold the title, the progress bar and the file row, each spanning both
            // columns. Row 3 puts the status label in the stretching left column and the Program
            // button in the auto-sized right column.
            pane.ColumnCount = 2;
            pane.ColumnStyles.Add(new ColumnStyle(SizeType.Percent, 100));
            pane.ColumnStyles.Add(new ColumnStyle());
            pane.RowCount = 4;
            pane.RowStyles.Add(new RowStyle());
            pane.RowStyles.Add(new RowStyle());
            pane.RowStyles.Add(new RowStyle());
            pane.RowStyles.Add(new RowStyle());
            pane.Controls.Add(lblTitle, 0, 0);
            pane.SetColumnSpan(lblTitle, 2);
            pane.Controls.Add(progress, 0, 1);
            pane.SetColumnSpan(progress, 2);
            pane.Controls.Add(filepane, 0, 2);
            pane.SetColumnSpan(filepane, 2);
            pane.Controls.Add(lblStatus, 0, 3);
            pane.Controls.Add(btn, 1, 3);

            dots = 0;
        }

        /// <summary>
        /// Clears progress and status and re-enables the path box and browse button. btn is left
        /// alone, so its enabled state stays as TextFile_Changed last set it.
        /// </summary>
        protected override void SubscriberReset(object sender, GetEventArgs e)
        {
            programming = false;
            progress.Value = 0;
            txtFile.Enabled = true;
            btnBrowse.Enabled = true;
            lblStatus.Text = "";
        }

        /// <summary>
        /// When a path is already typed, the dialog opens in that path's folder; the file does not
        /// need to exist for its folder to be used. With empty text the dialog keeps its previous
        /// InitialDirectory. The dialog is modal over the form that holds btn.
        /// </summary>
        protected void ButtonBrowse_Click(Object sender, EventArgs e)
        {
            if (txtFile.Text != "") {
                FileInfo fi = new FileInfo(txtFile.Text);
                openFile.InitialDirectory = fi.DirectoryName;
            }
            openFile.ShowDialog(btn.FindForm());
        }

        protected void TextFile_Changed(Object sender, EventArgs e)
        {
            // Typing a folder path leaves the button disabled, because File.Exists returns false
            // for directories.
            btn.Enabled = txtFile.Text != "" && File.Exists(txtFile.Text);
        }

        /// <summary>
        /// The event is not cancelled, so the dialog closes. Setting Text raises TextChanged, which
        /// re-runs the enable check on the Program button.
        /// </summary>
        protected void FileOk(object sender, CancelEventArgs e)
        {
            txtFile.Text = openFile.FileName;
        }
    }
}
