/*
 * Checks button-like subscribers through a TestPage: a plain button writing its stored bytes, a
 * progress button, bootloader programming that sends a file block by block as each block is echoed
 * back, and the lamp colours of the transmitter diagram.
 */
using System.Drawing;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using Xunit;

namespace gui.Tests
{
    public class ButtonTests
    {
        [Fact]
        public unsafe void AButtonWritesItsDataOnItsChannel()
        {
            TestPage t = new TestPage();
            byte[] data = { 1, 2, 3 };
            fixed (byte* p = data)
                t.Add(new ButtonSubscriber(4, "Reset", p, 3, true));
            // Changing the buffer after construction must not change what is written, since the
            // constructor copied it.
            data[0] = 9;

            TestPage.Click(t.Page, "Reset");

            Assert.Equal(4, t.Writes.Single().Key);
            Assert.Equal(new byte[] { 1, 2, 3 }, t.Writes.Single().Value);
        }

        [Fact]
        public unsafe void AProgressButtonShowsTheProgressUntilDone()
        {
            TestPage t = new TestPage();
            byte go = 1;
            ProgressButtonSubscriber s = t.Add(new ProgressButtonSubscriber(4, "Calibrate", &go, 1));
            Button b = TestPage.Find<Button>(s.GetControl());

            // A progress below 100 shows as a percentage and keeps the button disabled; 100
            // restores the caption.
            t.Send(4, 40);
            Assert.Equal("40 %", b.Text);
            Assert.False(b.Enabled);
            t.Send(4, 100);
            Assert.Equal("Calibrate", b.Text);
            Assert.True(b.Enabled);
        }

        static BootloaderSubscriber Bootloader(TestPage t, int size)
        {
            BootloaderSubscriber s = t.Add(new BootloaderSubscriber(3, "Firmware"));
            string file = Path.GetTempFileName();
            // The file holds the bytes 0, 1, 2 and so on, so the concatenated writes can be
            // compared with it.
            File.WriteAllBytes(file, Enumerable.Range(0, size).Select(i => (byte)i).ToArray());
            TestPage.Find<TextBox>(s.GetControl()).Text = file;
            TestPage.Click(s.GetControl(), "Program");
            return s;
        }

        [Fact]
        public void ProgrammingSendsTheFileABlockAfterEachAnswer()
        {
            TestPage t = new TestPage();
            BootloaderSubscriber s = Bootloader(t, 600);
            Label status = TestPage.Find<Label>(s.GetControl(), l => l.Text.StartsWith("Programming"));

            // 600 bytes go out as blocks of 256, 256 and 88, and only the first is written before
            // any answer.
            Assert.Equal(256, t.Writes.Single().Value.Length);
            t.Tick();
            Assert.Equal("Programming.", status.Text);
            // Echoing a block back counts as the answer that sends the next one; after 256 of 600
            // bytes the bar shows 42, the truncated 42.67 percent.
            t.Send(3, t.Writes[0].Value);
            Assert.Equal(42, TestPage.Find<ProgressBar>(s.GetControl()).Value);
            t.Send(3, t.Writes[1].Value);
            Assert.Equal(88, t.Writes[2].Value.Length);
            t.Send(3, t.Writes[2].Value);

            Assert.Equal(3, t.Writes.Count);
            Assert.Equal(Enumerable.Range(0, 600).Select(i => (byte)i), t.Writes.SelectMany(w => w.Value));
            Assert.Equal(100, TestPage.Find<ProgressBar>(s.GetControl()).Value);
            Assert.Equal("Done", status.Text);
            Assert.True(TestPage.Find<Button>(s.GetControl(), b => b.Text == "Program").Enabled);
        }

        [Fact]
        public void AnErrorStopsProgrammingAndGivesTheControlsBack()
        {
            TestPage t = new TestPage();
            BootloaderSubscriber s = Bootloader(t, 600);
            Assert.False(TestPage.Find<TextBox>(s.GetControl()).Enabled);

            // An error answer ends programming, so the later answer sends no second block.
            t.SendError(3);
            t.Send(3, 0);

            Assert.Single(t.Writes);
            Assert.NotNull(TestPage.Find<Label>(s.GetControl(), l => l.Text == "Failed"));
            Assert.True(TestPage.Find<TextBox>(s.GetControl()).Enabled);
            Assert.True(TestPage.Find<Button>(s.GetControl(), b => b.Text == "Program").Enabled);
        }

        [Fact]
        public void TheTransmitterDiagramShowsTheLampOfEachState()
        {
            TestPage t = new TestPage();
            // Channels 1 to 7 get lamps at x = 0, 20 and so on up to 120; each probed pixel lies 8
            // right and 8 below its lamp's point.
            Point[] points = Enumerable.Range(0, 7).Select(i => new Point(20 * i, 10)).ToArray();
            TransmitterSubscriber s = t.Add(new TransmitterSubscriber(Enumerable.Range(1, 7), "TRANSMITTER", points));
            Bitmap diagram = (Bitmap)TestPage.Find<PictureBox>(s.GetControl()).Image;

            t.Send(2, 1);
            t.Send(7, 0);
            t.Tick();

            // Channel 1 has no value and stays grey, channel 2 with 1 is red, channel 7 with 0 is
            // green, and (150, 50) is background.
            Assert.Equal(Color.FromArgb(0xcc, 0xcc, 0xcc), diagram.GetPixel(8, 18));
            Assert.Equal(Color.FromArgb(255, 0, 0), diagram.GetPixel(28, 18));
            Assert.Equal(Color.FromArgb(0, 255, 0), diagram.GetPixel(128, 18));
            Assert.Equal(Color.FromArgb(255, 255, 255), diagram.GetPixel(150, 50));
        }
    }
}
