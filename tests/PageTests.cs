/*
 * Exercises a SubscriberPage through the TestPage harness. Data sent on a channel must reach only
 * the subscribers bound to it, and a reset empties them. Activation must unsubscribe before
 * resubscribing the page's channels, and ticks must fade a freshly updated panel. The CSV writer
 * must count and write ready values, a condition must filter by channel, and non-value subscribers
 * must build their controls.
 */
using System.Collections.Generic;
using System.Drawing;
using System.IO;
using System.Text;
using System.Windows.Forms;
using Xunit;

namespace gui.Tests
{
    public class PageTests
    {
        [Fact]
        public void DataReachesOnlyTheSubscribersOfItsChannelAndResetClearsThem()
        {
            TestPage t = new TestPage();
            VersionSubscriber a = t.Add(new VersionSubscriber(1, "A"));
            VersionSubscriber b = t.Add(new VersionSubscriber(2, "B"));

            t.Send(1, 1, 2, 3, 4);
            Assert.Equal("4.3.2.1", TestPage.Value(a));
            Assert.Equal("", TestPage.Value(b));
            Assert.Null(b.GetData().Value);

            // Reset arrives on channel 0, yet it must clear A, which listens on channel 1, so it
            // acts on the whole page.
            t.Reset();
            Assert.Equal("", TestPage.Value(a));
            Assert.Null(a.GetData().Value);
        }

        [Fact]
        public void GotActiveUnsubscribesAllThenAsksForThePagesChannels()
        {
            TestPage t = new TestPage();
            t.Add(new VersionSubscriber(1, "A"));
            t.Add(new StatusSubscriber(2, 3, "S", Color.Red, false, 0));
            List<string> calls = new List<string>();
            // Both handlers write into one list, so the assertion checks the order of the two
            // events and not just that each fired.
            t.Page.OnUnsubscribeAllChannels += sender => calls.Add("unsubscribe");
            t.Page.OnSubscribeChannels += (sender, ids) => calls.Add(string.Join(",", ids));

            t.Page.GotActive();

            // The status subscriber contributes both of its channels, 2 and 3, after the version
            // subscriber's 1.
            Assert.Equal(new[] { "unsubscribe", "1,2,3" }, calls);
        }

        [Fact]
        public void TickFadesASubscriberThatGotData()
        {
            TestPage t = new TestPage();
            VersionSubscriber v = t.Add(new VersionSubscriber(1, "A"));
            // Starting from the page color lets the last tick be compared against it.
            v.GetControl().BackColor = t.Page.BackColor;
            // UpdateDuration is static and shared by all tests, so it is set to three ticks here
            // and restored in finally.
            IndicatorPanel.UpdateDuration = 3;
            try
            {
                t.Send(1, 1, 2, 3, 4);
                // With three ticks, the first keeps full green, the second shows a blend, and the
                // third lands back on the page color.
                t.Tick();
                Assert.Equal(Color.LightGreen.ToArgb(), v.GetControl().BackColor.ToArgb());
                t.Tick();
                Assert.NotEqual(Color.LightGreen.ToArgb(), v.GetControl().BackColor.ToArgb());
                t.Tick();
                Assert.Equal(t.Page.BackColor.ToArgb(), v.GetControl().BackColor.ToArgb());
            }
            finally { IndicatorPanel.UpdateDuration = 0; }
        }

        [Fact]
        public void DataStreamWriteCountsReadyValuesAndWritesThem()
        {
            TestPage t = new TestPage();
            t.Add(new VersionSubscriber(1, "Version"));
            t.Add(new LEDSubscriber(2, "Lamp"));
            t.Add(new LevelSubscriber(3, "Level", "V", "F1", 1, 0));
            t.Add(new HeadlineSubscriber("Title", 2));
            MemoryStream stream = new MemoryStream();
            DataStreamWrite w = new DataStreamWrite(t.Page.GetSubscriberList(), stream);

            Assert.Equal(0f, w.ReadyPercent());
            t.Send(1, 1, 2, 3, 4);
            t.SendError(2);
            // Version has a value and the LED has an error, while the level subscriber has none;
            // the expectation counts three subscribers, so 2 of 3 gives 66.667, compared to three
            // decimals.
            Assert.Equal(200f / 3, w.ReadyPercent(), 3);
            w.Close();

            // Each line holds page name, caption, type and value; the level subscriber without
            // data is not written, and the error is written as ERROR.
            Assert.Equal(new[] { "Test,Version,VERSION,4.3.2.1", "Test,Lamp,LED,ERROR" },
                         TestPage.Lines(Encoding.UTF8.GetString(stream.ToArray())));
        }

        /// <summary>
        /// Records which channels reach Update; its subscriber list is empty because the test needs
        /// none.
        /// </summary>
        class Condition : SubscriberCondition
        {
            public List<int> Updates = new List<int>();
            public Condition() : base(3, new List<Subscriber>()) { }
            protected override void Update(object sender, GetEventArgs e) { Updates.Add(e.Channel); }
        }

        [Fact]
        public unsafe void ConditionUpdatesOnlyForItsChannel()
        {
            Condition c = new Condition();
            // Channel 4 differs from the condition's channel 3, so this update must be dropped.
            c.RawUpdate(this, new GetEventArgs(4, null, 0));
            c.RawUpdate(this, new GetEventArgs(3, null, 0));
            Assert.Equal(new[] { 3 }, c.Updates);
        }

        [Fact]
        public void HeadlineImageAndDummyLayOut()
        {
            TestPage t = new TestPage();
            HeadlineSubscriber h = t.Add(new HeadlineSubscriber("Status", 2));
            ImageSubscriber i = t.Add(new ImageSubscriber("LED_RED_ON"));
            DummySubscriber d = t.Add(new DummySubscriber(40));

            Assert.Equal("Status", TestPage.Find<Label>(h.GetControl()).Text);
            // The pixel at 8,8 of the loaded image is expected to be pure red.
            Assert.Equal(Color.FromArgb(255, 0, 0), ((Bitmap)TestPage.Find<PictureBox>(i.GetControl()).Image).GetPixel(8, 8));
            Assert.Equal(40, d.GetControl().Height);
            Assert.True(d.GetData().IsEmpty());
        }
    }
}
