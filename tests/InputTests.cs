/*
 * Checks the input side of subscribers. Values typed or picked in their dialogs are parsed,
 * checked against their range and written as raw little-endian bytes on the set channel, and bad
 * input is refused with a message box and no write. Enter and EnterRefused drive the input dialog
 * through TestPage.
 */
using System;
using System.Linq;
using System.Windows.Forms;
using nir;
using Xunit;

namespace gui.Tests
{
    public class InputTests
    {
        /// <summary>Opens s's input dialog with its "..." button, types text and presses OK</summary>
        static void Enter(Subscriber s, string text)
        {
            TestPage.Answer<InputDialog>(() => TestPage.Click(s.GetControl(), "..."), f =>
            {
                // A null text presses OK on the prefilled value, which writes back what is shown.
                if (text != null)
                    TestPage.Find<TextBox>(f).Text = text;
                TestPage.Click(f, "OK");
            });
        }

        /// <summary>As Enter, for a value that is refused with a message box</summary>
        static void EnterRefused(Subscriber s, string text)
        {
            TestPage.CloseMessageBox(() => Enter(s, text));
        }

        [Fact]
        public void LevelWritesTheTypedValueAndTheShownOneBackUnchanged()
        {
            TestPage t = new TestPage();
            LevelSubscriber l = t.Add(new LevelSubscriber(1, "Power", "W", "F1", 0.1, -40, -100, 100, false, 2));

            // raw = (value - offset) / scale: (-0.3 + 40) / 0.1 = 397 = 0x018d, written low byte
            // first.
            Enter(l, "-0.3 W");
            // 0x0105 is 261, and 261 × 0.1 - 40 = -13.9 W; entering nothing new writes these bytes
            // back unchanged.
            t.Send(1, 0x05, 0x01);
            Enter(l, null);

            Assert.Equal(1, t.Writes[0].Key);
            Assert.Equal(new byte[] { 0x8d, 0x01 }, t.Writes[0].Value);
            Assert.Equal("-13.9 W", TestPage.Value(l));
            Assert.Equal(new byte[] { 0x05, 0x01 }, t.Writes[1].Value);
        }

        [Fact]
        public void LevelWritesRawBytesOfItsSize()
        {
            TestPage t = new TestPage();
            LevelSubscriber signed = t.Add(new LevelSubscriber(1, "A", "", "F1", 0.1, 0, -10, 10, false, 4));
            LevelSubscriber unsigned = t.Add(new LevelSubscriber(2, "B", "", "F0", 1, 0, 0, 300, true, 1));
            LevelSubscriber plain = t.Add(new LevelSubscriber(3, "C", 2, true));

            // -0.3 / 0.1 = -3 fills four bytes as 0xfffffffd, and 1000 in two bytes is 0x03e8, low
            // byte first.
            Enter(signed, "-0.3");
            Enter(unsigned, "200");
            Enter(plain, "1000");

            Assert.Equal(new byte[] { 0xfd, 0xff, 0xff, 0xff }, t.Writes[0].Value);
            Assert.Equal(new byte[] { 200 }, t.Writes[1].Value);
            Assert.Equal(new byte[] { 0xe8, 0x03 }, t.Writes[2].Value);
        }

        [Fact]
        public void CalibrationWritesToItsSetChannel()
        {
            TestPage t = new TestPage();
            CalibrationSubscriber c = t.Add(new CalibrationSubscriber(1, 9, "Gain", "dB", "F1", 0.1, 0, 0, 10, true, 2));
            // Reads on channel 1 but writes on 9; 2.5 / 0.1 = 25.
            Enter(c, "2.5");
            Assert.Equal(9, t.Writes.Single().Key);
            Assert.Equal(new byte[] { 25, 0 }, t.Writes.Single().Value);
        }

        [Fact]
        public void LevelRefusesValuesOutOfItsRangeAndNoNumbers()
        {
            TestPage t = new TestPage();
            LevelSubscriber l = t.Add(new LevelSubscriber(1, "Power", "W", "F1", 0.1, 0, -100, 100, false, 2));

            // The limits -100 and 100 bound the typed value, not the raw one; after
            // UpdateMinMax(0, 10), which returns true, 50 is refused too.
            EnterRefused(l, "100.1");
            EnterRefused(l, "-101");
            EnterRefused(l, "ten");
            Assert.True(l.UpdateMinMax(0, 10));
            EnterRefused(l, "50");
            Assert.Empty(t.Writes);
        }

        [Fact]
        public void StringWritesTheTextAndAZeroUpToItsMaximumLength()
        {
            TestPage t = new TestPage();
            StringSubscriber s = t.Add(new StringSubscriber(1, "Site", 3));

            // A maximum length of 3 takes "abc" with a terminating zero and refuses four
            // characters.
            Enter(s, "abc");
            EnterRefused(s, "abcd");

            Assert.Equal(new byte[] { (byte)'a', (byte)'b', (byte)'c', 0 }, t.Writes.Single().Value);
        }

        [Fact]
        public void ListWritesTheChosenIndex()
        {
            TestPage t = new TestPage();
            ListSubscriber s = t.Add(new ListSubscriber(1, "Mode", true));
            s.AddItem("Off");
            s.AddItem("On");
            s.AddItem("Standby");

            TestPage.Answer<ListDialog>(() => TestPage.Click(s.GetControl(), "..."), f =>
            {
                // The written byte is the index chosen in the combo box.
                TestPage.Find<ComboBox>(f).SelectedIndex = 2;
                TestPage.Click(f, "OK");
            });

            Assert.Equal(new byte[] { 2 }, t.Writes.Single().Value);
        }

        [Fact]
        public void DateTimeWritesWhatItsDisplayReadsBack()
        {
            TestPage t = new TestPage();
            DateTimeSubscriber s = t.Add(new DateTimeSubscriber(1, "Clock", "yyyy-MM-dd HH:mm:ss", true));

            TestPage.Answer<DateTimeDialog>(() => TestPage.Click(s.GetControl(), "..."), f =>
            {
                TestPage.Find<DateTimePicker>(f).Value = new DateTime(2026, 12, 10, 15, 30, 45);
                TestPage.Click(f, "OK");
            });
            // The five written bytes come back as a report and must show the picked time, so the
            // write and display formats agree.
            t.Send(1, t.Writes.Single().Value);

            Assert.Equal(5, t.Writes.Single().Value.Length);
            Assert.Equal("2026-12-10 15:30:45", TestPage.Value(s));
        }

        static void ChangePassword(Subscriber s, string password, string confirmation, bool refused)
        {
            TestPage.Answer<ChangePasswordDialog>(() => TestPage.Click(s.GetControl(), "..."), f =>
            {
                TextBox first = TestPage.Find<TextBox>(f);
                first.Text = password;
                // The second text box is the confirmation.
                TestPage.Find<TextBox>(f, b => b != first).Text = confirmation;
                if (refused)
                {
                    // Mismatched entries are refused with a message box, and the dialog stays open
                    // until Cancel.
                    TestPage.CloseMessageBox(() => TestPage.Click(f, "OK"));
                    Assert.True(f.Visible);
                    TestPage.Click(f, "Cancel");
                }
                else
                    TestPage.Click(f, "OK");
            });
        }

        [Fact]
        public void PasswordWritesTheConfirmedPasswordAndAZero()
        {
            TestPage t = new TestPage();
            PasswordSubscriber s = t.Add(new PasswordSubscriber(1, "Password"));

            ChangePassword(s, "pw", "px", true);
            ChangePassword(s, "pw", "pw", false);

            Assert.Equal(new byte[] { (byte)'p', (byte)'w', 0 }, t.Writes.Single().Value);
        }

        [Fact]
        public void IPAndMACShowTheirBytesAndWriteTypedAddresses()
        {
            TestPage t = new TestPage();
            IPSubscriber ip = t.Add(new IPSubscriber(1, "IP", true));
            MACSubscriber mac = t.Add(new MACSubscriber(2, "MAC"));

            // IP bytes show as dotted decimal, and MAC bytes as uppercase hex with colons.
            t.Send(1, 192, 168, 0, 10);
            t.Send(2, 0x00, 0x1a, 0x2b, 0x3c, 0x4d, 0xfe);
            Assert.Equal("192.168.0.10", TestPage.Value(ip));
            Assert.Equal("00:1A:2B:3C:4D:FE", mac.GetData().Value);

            Enter(ip, "10.0.0.7");
            Enter(mac, "02:00:00:00:00:ff");
            EnterRefused(ip, "10.0.0.256");
            EnterRefused(mac, "02:00:00:00:00");

            Assert.Equal(new byte[] { 10, 0, 0, 7 }, t.Writes[0].Value);
            Assert.Equal(new byte[] { 2, 0, 0, 0, 0, 0xff }, t.Writes[1].Value);
            Assert.Equal(2, t.Writes.Count);
        }
    }
}
