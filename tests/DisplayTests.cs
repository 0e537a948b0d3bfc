/*
 * Checks how display subscribers turn reported bytes into shown text and into the value that
 * GetData returns. Bytes go in through TestPage.Send, and Tick redraws where lamps need it.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using Xunit;

namespace gui.Tests
{
    public class DisplayTests
    {
        /// <summary>
        /// Bytes are little-endian and scaled by 0.1: 0x0c is 12, giving 1.2; 0xf4 as a signed byte
        /// is -12; 0xfffe is -2 signed but 65534 unsigned, giving 6553.4. With four bytes the
        /// smallest int shows "n/a" and the largest "inf".
        /// </summary>
        [Theory]
        [InlineData(1, false, new byte[] { 0x0c }, "1.2 V")]
        [InlineData(1, false, new byte[] { 0xf4 }, "-1.2 V")]
        [InlineData(2, false, new byte[] { 0xfe, 0xff }, "-0.2 V")]
        [InlineData(2, true, new byte[] { 0xfe, 0xff }, "6553.4 V")]
        [InlineData(4, false, new byte[] { 0xfe, 0xff, 0xff, 0xff }, "-0.2 V")]
        [InlineData(4, false, new byte[] { 0, 0, 0, 0x80 }, "n/a")]
        [InlineData(4, false, new byte[] { 0xff, 0xff, 0xff, 0x7f }, "inf")]
        public void LevelShowsTheScaledValueOfItsSize(int size, bool isUnsigned, byte[] data, string shown)
        {
            TestPage t = new TestPage();
            LevelSubscriber l = t.Add(new LevelSubscriber(1, "Level", "V", "F1", 0.1, 0, isUnsigned, size));
            t.Send(1, data);
            Assert.Equal(shown, TestPage.Value(l));
            Assert.Equal(shown, l.GetData().Value);

            // After an error the dump value becomes ERROR.
            t.SendError(1);
            Assert.Equal("ERROR", l.GetData().Value);
        }

        [Fact]
        public void TemperatureShowsDegrees()
        {
            TestPage t = new TestPage();
            TemperatureSubscriber s = t.Add(new TemperatureSubscriber(1, 2, "Temperature", 0.5, "F1"));
            // 51 scaled by 0.5 gives 25.5.
            t.Send(1, 51, 0, 0, 0);
            Assert.Equal("25.5 °C", TestPage.Value(s));
        }

        [Fact]
        public void StatusShowsItsBitAndTakesItsCaptionFromTheCaptionChannel()
        {
            TestPage t = new TestPage();
            StatusSubscriber s = t.Add(new StatusSubscriber(1, 2, "Alarm", Color.Red, false, 9));
            StatusSubscriber neg = t.Add(new StatusSubscriber(1, "Ok", Color.Green, true, 9));
            Label lamp = TestPage.Find<Label>(s.GetControl(), l => l.ImageList != null);

            // The bytes 0 and 2, read little-endian, set bit 9, so s reports 1 while neg, built
            // with true, reports 0.
            t.Send(1, 0, 2);
            Assert.Equal(1, lamp.ImageIndex);
            Assert.Equal("1", s.GetData().Value);
            Assert.Equal("0", neg.GetData().Value);

            // The caption ends at the first zero byte, so the "x" after it is dropped.
            t.Send(2, (byte)'H', (byte)'V', 0, (byte)'x');
            Assert.Equal("HV", s.GetData().Name);
            Assert.NotNull(TestPage.Find<Label>(s.GetControl(), l => l.Text == "HV"));
        }

        [Fact]
        public void LEDShowsTheLampOfItsStateOnTick()
        {
            TestPage t = new TestPage();
            LEDSubscriber s = t.Add(new LEDSubscriber(1, "Lamp"));
            Label lamp = TestPage.Find<Label>(s.GetControl(), l => l.ImageList != null);

            // The lamp changes only on Tick, and a reset takes it back to image 0.
            t.Send(1, 0);
            t.Tick();
            Assert.Equal(1, lamp.ImageIndex);
            t.Reset();
            t.Tick();
            Assert.Equal(0, lamp.ImageIndex);
        }

        [Fact]
        public void ListShowsTheItemOfItsIndex()
        {
            TestPage t = new TestPage();
            ListSubscriber s = t.Add(new ListSubscriber(1, "Mode", false));
            s.AddItem("Off");
            s.AddItem("On");
            t.Send(1, 1);
            Assert.Equal("On", TestPage.Value(s));
            Assert.Equal("\"On\"", s.GetData().Value);
            // With two items, index 2 is out of range.
            t.Send(1, 2);
            Assert.Equal("Out of range", TestPage.Value(s));
        }

        [Fact]
        public void AlarmArrayNamesTheSetBitsFromItsOffset()
        {
            TestPage t = new TestPage();
            AlarmArraySubscriber s = t.Add(new AlarmArraySubscriber(1, "Alarms", 2));
            s.AddItem("Fan");
            s.AddItem("Power");
            s.AddItem("Heat");
            // 0x15 sets bits 0, 2 and 4; with offset 2, bit 2 is the first item and bit 4 the
            // third, so Fan and Heat show and bit 0 is ignored.
            t.Send(1, 0x15);
            Assert.Equal("Fan\r\nHeat", TestPage.Find<TextBox>(s.GetControl()).Text);
            Assert.Equal("\"Fan * Heat\"", s.GetData().Value);
        }

        [Fact]
        public void StringAndDateTimeShowTheirValue()
        {
            TestPage t = new TestPage();
            StringSubscriber s = t.Add(new StringSubscriber(1, "Name"));
            DateTimeSubscriber d = t.Add(new DateTimeSubscriber(2, "Time", "yyyy-MM-dd HH:mm:ss.ff"));

            t.Send(1, (byte)'a', (byte)'b', 0, (byte)'c');
            // The first four bytes, little-endian, count the seconds since 1970, and the fifth,
            // 25, the hundredths shown as .25.
            t.Send(2, 0x80, 0x12, 0x5f, 0x5b, 25);
            Assert.Equal("ab", TestPage.Value(s));
            Assert.Equal("\"ab\"", s.GetData().Value);
            Assert.Equal("2018-07-30 13:28:32.25", TestPage.Value(d));
        }
    }
}
