/*
 * Builds the monitor window and runs it. Main first sets static subscriber fonts and timing, then
 * seeds a Device with byte values per channel through Preset. It fills four SubscriberPage tabs
 * with subscribers bound to channel numbers. Each page sends its writes and channel subscriptions
 * to the one device, and the device's OnGet reaches every page, so replies come back through the
 * pages to their subscribers. One Windows Forms timer ticks all pages and then the device, and a
 * page is activated when its tab is selected. WriteCsv dumps every page's subscribers to a chosen
 * file.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Runtime.InteropServices;
using System.Windows.Forms;
using gui;

namespace example
{
    /// <summary>
    /// Does the host program's part: one window of pages holding every subscriber class, wired to a
    /// device stand-in that holds a preset value for each channel.
    /// </summary>
    static class Program
    {
        /// <summary>
        /// Each of these two channels is passed both to the Device constructor and to the
        /// subscriber that uses it (the event details and the Calibrate button), so both sides see
        /// the same number.
        /// </summary>
        const int DetailsChannel = 90;
        const int ProgressChannel = 60;

        /// <summary>
        /// Windows Forms and its common dialogs, such as the SaveFileDialog in WriteCsv, need a
        /// single-threaded apartment.
        /// </summary>
        [STAThread]
        static unsafe void Main()
        {
            // Static settings shared by the subscriber classes, set before any page or subscriber
            // is created.
            Subscriber.FontCaption = new FontCreator(FontFamily.GenericSansSerif, 9, FontStyle.Regular);
            Subscriber.FontValue = new FontCreator(FontFamily.GenericSansSerif, 10, FontStyle.Bold);
            IndicatorPanel.UpdateDuration = 10;
            // StringToHGlobalAnsi copies the text into unmanaged memory as zero-terminated ANSI
            // bytes; it is not freed here, so the pointer stays valid while the program runs.
            Module1.gui_site_name = (sbyte*)Marshal.StringToHGlobalAnsi("Example site");

            Device device = new Device(DetailsChannel, new[] { ProgressChannel });
            // Values are seeded before any page is wired to the device; some channels used below,
            // such as 22, 24 and 29, get no preset.
            Preset(device);

            SubscriberPage status = new SubscriberPage("Status", 8, 2);
            status.AddSubscriber(new HeadlineSubscriber("Transmitter", 4), 2);
            status.AddSubscriber(new LevelSubscriber(1, "Output power", "W", "F1", 0.1, 0));
            status.AddSubscriber(new TemperatureSubscriber(2, 3, "Temperature", 0.1, "F1"));
            status.AddSubscriber(new StatusSubscriber(4, 5, "", Color.Green, false, 0));
            status.AddSubscriber(new StatusSubscriber(4, "Fan failure", Color.Red, false, 1));
            status.AddSubscriber(new LEDSubscriber(6, "Link"));
            status.AddSubscriber(new VersionSubscriber(7, "Firmware version"));
            AlarmArraySubscriber alarms = new AlarmArraySubscriber(8, "Alarms", 0);
            foreach (string alarm in new[] { "Overtemperature", "Fan failure", "High VSWR", "Mains failure" })
                alarms.AddItem(alarm);
            status.AddSubscriber(alarms, 2);
            status.AddSubscriber(new ImageSubscriber("LED_GREEN_ON"));
            // Enumerable.Range(10, 7) yields channels 10 to 16, seven in all, paired in order with
            // the seven points; Preset gives each of them a single value.
            status.AddSubscriber(new TransmitterSubscriber(Enumerable.Range(10, 7), "TRANSMITTER",
                new[] { new Point(40, 40), new Point(140, 40), new Point(240, 40), new Point(40, 140),
                        new Point(140, 140), new Point(240, 140), new Point(150, 90) }), 2);

            SubscriberPage settings = new SubscriberPage("Settings", 8, 2);
            settings.AddSubscriber(new LevelSubscriber(20, "Power set point", "W", "F1", 0.1, 0, 0, 500, true, 2));
            settings.AddSubscriber(new CalibrationSubscriber(21, 22, "Power calibration", "dB", "F2", 0.01, 0, -3, 3, false, 4));
            settings.AddSubscriber(new StringSubscriber(23, "Site name", 20));
            settings.AddSubscriber(new PasswordSubscriber(24, "Password"));
            settings.AddSubscriber(new IPSubscriber(25, "IP address", true));
            settings.AddSubscriber(new MACSubscriber(26, "MAC address"));
            ListSubscriber mode = new ListSubscriber(27, "Mode", true);
            foreach (string item in new[] { "Off", "Standby", "On" })
                mode.AddItem(item);
            settings.AddSubscriber(mode);
            settings.AddSubscriber(new DateTimeSubscriber(28, "Clock", "yyyy-MM-dd HH:mm:ss", true));
            // The command bytes are pinned only inside the fixed block, and both buttons receive
            // the pointer there; the array holds one byte, matching the length 1 passed with it.
            byte[] command = { 1 };
            fixed (byte* p = command)
            {
                settings.AddSubscriber(new ButtonSubscriber(29, "Reset alarms", p, 1, false));
                settings.AddSubscriber(new ProgressButtonSubscriber(ProgressChannel, "Calibrate", p, 1));
            }
            // The three channels and three names pair up in order: 20 with Power set point, 23
            // with Site name, 27 with Mode.
            settings.AddSubscriber(new DumpSubscriber(new[] { 20, 23, 27 }, "Settings file",
                new List<string> { "Power set point", "Site name", "Mode" }), 2);
            settings.AddSubscriber(new DummySubscriber(20), 2);

            SubscriberPage events = new SubscriberPage("Events", 1, 1, 0);
            EventListSubscriber eventList = new EventListSubscriber(40, "Event log", "yyyy-MM-dd HH:mm:ss", 1);
            foreach (string cause in new[] { "Power on", "Overtemperature", "Fan failure", "High VSWR" })
                eventList.AddCause(cause);
            events.AddSubscriber(eventList);
            events.AddSubscriber(new EventlogDetailsSubscriber(DetailsChannel, status, "Transmitter state at event", "Transmitter"));

            SubscriberPage firmware = new SubscriberPage("Firmware", 2, 1, 1);
            firmware.AddSubscriber(new BootloaderSubscriber(50, "Firmware upgrade"));

            Form form = new Form();
            form.Text = "Transmitter monitor";
            form.ClientSize = new Size(720, 640);
            TabControl tabs = new TabControl();
            tabs.Dock = DockStyle.Fill;
            // The same array feeds the tabs, the timer and WriteCsv, so a page added here takes
            // part in all three.
            SubscriberPage[] pages = { status, settings, events, firmware };
            foreach (SubscriberPage page in pages)
            {
                tabs.TabPages.Add(page);
                // Every page hands its writes and subscriptions to the one device, and every page
                // receives each OnGet the device raises.
                page.OnSet += device.Write;
                page.OnSubscribeChannels += device.Subscribe;
                page.OnUnsubscribeAllChannels += device.UnsubscribeAll;
                device.OnGet += page.GetEvent;
            }
            // The cast holds because every tab added above is a SubscriberPage.
            tabs.SelectedIndexChanged += (sender, e) => ((SubscriberPage)tabs.SelectedTab).GotActive();

            Button csv = new Button();
            csv.Text = "Write all values to CSV...";
            csv.Dock = DockStyle.Bottom;
            csv.Click += (sender, e) => WriteCsv(form, pages);
            // Docking is laid out from the last added control, so the Bottom button takes its
            // strip first and the Fill tab control takes the rest.
            form.Controls.Add(tabs);
            form.Controls.Add(csv);

            // This is the Windows Forms timer, so Tick runs on the UI thread every 100 ms;
            // handlers run in the order added, pages first and the device last.
            Timer timer = new Timer();
            timer.Interval = 100;
            foreach (SubscriberPage page in pages)
                timer.Tick += page.Tick;
            timer.Tick += device.Tick;
            timer.Start();

            // The tab handler was attached after the pages were added, so the first tab's
            // selection raised no event; the status page is activated here instead when the form
            // first appears.
            form.Shown += (sender, e) => status.GotActive();
            Application.Run(form);
        }

        /// <summary>
        /// Brings every page's values in and writes them to a CSV file
        /// </summary>
        static void WriteCsv(Form form, SubscriberPage[] pages)
        {
            // Nothing is written if the dialog is cancelled.
            SaveFileDialog dlg = new SaveFileDialog();
            dlg.Filter = "CSV file|*.csv";
            if (dlg.ShowDialog(form) != DialogResult.OK)
                return;

            List<Subscriber> subs = new List<Subscriber>();
            foreach (SubscriberPage page in pages)
            {
                // Every page is activated with these arguments before its subscribers are added,
                // and the list ends up in page order, status first.
                page.GotActive(false, true);
                subs.AddRange(page.GetSubscriberList());
            }
            // File.Create overwrites an existing file; ReadyPercent is read before Close, and the
            // message reports that value.
            DataStreamWrite w = new DataStreamWrite(subs, File.Create(dlg.FileName));
            float ready = w.ReadyPercent();
            w.Close();
            MessageBox.Show(ready + " % of the values written to " + dlg.FileName, "CSV");
        }

        static void Preset(Device device)
        {
            // BitConverter uses the machine's byte order, so 1234 goes as a 4-byte int,
            // little-endian on x86 and x64.
            device.Preset(1, BitConverter.GetBytes(1234));
            device.Preset(2, BitConverter.GetBytes(415));
            device.Preset(4, 1);
            device.Preset(5, Bytes("Transmitter on"));
            device.Preset(6, 0);
            device.Preset(7, 4, 3, 2, 1);
            device.Preset(8, 0x05);
            device.Preset(10, 0); device.Preset(11, 0); device.Preset(12, 0);
            device.Preset(13, 2); device.Preset(14, 8); device.Preset(15, 3); device.Preset(16, 0);
            // The ushort cast makes two bytes, where the int presets make four.
            device.Preset(20, BitConverter.GetBytes((ushort)2500));
            device.Preset(21, BitConverter.GetBytes(-25));
            device.Preset(23, Bytes("Hilltop"));
            device.Preset(25, 192, 168, 1, 20);
            device.Preset(26, 0x00, 0x1a, 0x2b, 0x3c, 0x4d, 0x5e);
            device.Preset(27, 2);
            // Whole seconds since 1970, counted in UTC, as an unsigned 32-bit value.
            uint now = (uint)(DateTime.UtcNow - new DateTime(1970, 1, 1)).TotalSeconds;
            // Four bytes of seconds and one zero byte: five bytes, the layout DateTime_Select
            // writes, with zero hundredths.
            device.Preset(28, BitConverter.GetBytes(now).Concat(new byte[] { 0 }).ToArray());
            // Four 8-byte records, 32 bytes in all, two hours, one hour, ten minutes and one
            // minute old, with causes 1, 3, 2 and 9.
            device.Preset(44, new[] { Event(now - 7200, 1), Event(now - 3600, 3), Event(now - 600, 2), Event(now - 60, 9) }
                .SelectMany(e => e).ToArray());
        }

        /// <summary>
        /// The appended "\0" gives a zero-terminated string, so "Hilltop" becomes 8 bytes.
        /// </summary>
        static byte[] Bytes(string s)
        {
            return System.Text.Encoding.Default.GetBytes(s + "\0");
        }

        /// <summary>
        /// One 8-byte record: 4 bytes of seconds, a 2-byte zero, then the 2-byte cause, the order
        /// EventListSubscriber's SubscriberEvent reads as Secs, RollCnt and Cause.
        /// </summary>
        static byte[] Event(uint secs, ushort cause)
        {
            return BitConverter.GetBytes(secs).Concat(BitConverter.GetBytes((ushort)0)).Concat(BitConverter.GetBytes(cause)).ToArray();
        }
    }
}
