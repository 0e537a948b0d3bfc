/*
 * Checks saving and restoring channel settings. A DumpSubscriber subclass sets the dialog file
 * names and answers the select dialog through TestPage.Answer in place of a user.
 */
using System.Collections.Generic;
using System.ComponentModel;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using Xunit;

namespace gui.Tests
{
    public class DumpTests
    {
        /// <summary>Takes the file names that the user would choose in the file dialogs</summary>
        class Dump : DumpSubscriber
        {
            /// <summary>
            /// Watches channels 1 to 3 with only two titles, so channel 3 saves with an empty
            /// title.
            /// </summary>
            public Dump() : base(new[] { 1, 2, 3 }, "Settings", new List<string> { "Power", "Mode" }) { }

            public void Save(string file)
            {
                dlgSave.FileName = file;
                Save_FileOk(dlgSave, new CancelEventArgs());
            }

            /// <summary>Restores file, leaving checked the entries that keep says</summary>
            public void Restore(string file, params int[] keep)
            {
                dlgOpen.FileName = file;
                // Restore_FileOk opens the select dialog; the answer checks only the indices in
                // keep and presses OK.
                TestPage.Answer<SelectDialog>(() => Restore_FileOk(dlgOpen, new CancelEventArgs()), f =>
                {
                    CheckedListBox items = TestPage.Find<CheckedListBox>(f);
                    for (int i = 0; i < items.Items.Count; i++)
                        items.SetItemChecked(i, keep.Contains(i));
                    TestPage.Click(f, "OK");
                });
            }
        }

        [Fact]
        public void SavedSettingsRestoreTheChosenChannels()
        {
            TestPage t = new TestPage();
            Dump d = t.Add(new Dump());
            Button save = TestPage.Find<Button>(d.GetControl(), b => b.Text == "Save");
            string file = Path.GetTempFileName();

            t.Send(1, 0x10, 0x20);
            t.Send(2, 1);
            // Save stays disabled until all three channels have reported, and channel 3 reports no
            // bytes.
            Assert.False(save.Enabled);
            t.Send(3);
            Assert.True(save.Enabled);
            d.Save(file);
            d.Restore(file, 0, 2);

            // Keeping entries 0 and 2 writes channels 1 and 3, the latter with its empty data.
            Assert.Equal(new[] { "1\tPower\t1020", "2\tMode\t01", "3\t\t" }, File.ReadAllLines(file));
            Assert.Equal(new[] { 1, 3 }, t.Writes.Select(w => w.Key));
            Assert.Equal(new byte[] { 0x10, 0x20 }, t.Writes[0].Value);
            Assert.Empty(t.Writes[1].Value);
        }

        [Fact]
        public void ALaterReportReplacesTheSavedBytes()
        {
            TestPage t = new TestPage();
            Dump d = t.Add(new Dump());
            string file = Path.GetTempFileName();

            t.Send(1, 0x10, 0x20);
            t.Send(1, 0xab);
            d.Save(file);

            // Only channel 1 reported, so the file holds one line, with the newest bytes.
            Assert.Equal(new[] { "1\tPower\tAB" }, File.ReadAllLines(file));
        }

        [Fact]
        public void NothingIsWrittenFromAFileWithoutSettingsOrWhenNoneIsChosen()
        {
            TestPage t = new TestPage();
            Dump d = t.Add(new Dump());
            string file = Path.GetTempFileName();
            // Neither line parses, the first having one field and the second a non-hex digit, so
            // restoring shows a message box.
            File.WriteAllText(file, "no settings\n1\tPower\t1G\n");

            TestPage.CloseMessageBox(() => d.Restore(file));
            File.WriteAllText(file, "7\t\t05\n");
            // This line parses, but with keep empty no entry is checked and nothing is written.
            d.Restore(file);

            Assert.Empty(t.Writes);
        }
    }
}
