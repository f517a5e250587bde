using System;
using System.ComponentModel;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Text;
using System.Threading;
using System.Windows.Forms;
using DeviceStandIn;
using WindowsFormsApplication1;
using Xunit;

// Form1's receive ring is static.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace MCH200UsbHidDownLoader.Tests
{
    public class Form1Tests : IDisposable
    {
        private readonly string devicePath = Path.GetTempFileName();
        private readonly Form1 form;
        private readonly StandInDevice device;

        public Form1Tests()
        {
            // GetTempFileName creates the file, so it is deleted here: the file then exists only
            // once the device has appended a payload, and until then Received gives an empty
            // array.
            File.Delete(devicePath);
            device = StandInDevice.Install(devicePath);
            form = new Form1();
        }

        public void Dispose()
        {
            form.StopWork();
            form.Dispose();
            File.Delete(devicePath);
        }

        private object Call(string method, params object[] args)
        {
            // Finds the method by name whether public or not and calls it on the form; an
            // exception it throws arrives wrapped in a TargetInvocationException.
            return typeof(Form1).GetMethod(method, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic).Invoke(form, args);
        }

        private T Control<T>(string field)
        {
            // Reads a private instance field of the form; the cast throws if T is not the field's
            // type.
            return (T)typeof(Form1).GetField(field, BindingFlags.Instance | BindingFlags.NonPublic).GetValue(form);
        }

        private void ChooseFile(string path)
        {
            // The dialog is never shown: its FileName goes straight to the OK handler, so the path
            // need not name an existing file.
            OpenFileDialog dialog = new OpenFileDialog();
            dialog.FileName = path;
            Call("SelectFileDialogOK", dialog, new CancelEventArgs());
        }

        // Clicks with a timer that closes each message box the click shows, and counts them.
        private int ClickClosingMessageBoxes(string method)
        {
            int shown = 0;
            // A Windows Forms timer ticks only while messages are pumped, which a modal message
            // box does during the call. Every open form other than the test form is counted and
            // closed.
            System.Windows.Forms.Timer timer = new System.Windows.Forms.Timer();
            timer.Interval = 100;
            timer.Tick += (s, e) =>
            {
                foreach (Form box in Application.OpenForms.Cast<Form>().Where(f => f != form).ToList())
                {
                    shown++;
                    box.Close();
                }
            };
            timer.Start();
            Call(method, null, EventArgs.Empty);
            timer.Dispose();
            return shown;
        }

        private byte[] Received()
        {
            return File.Exists(devicePath) ? File.ReadAllBytes(devicePath) : new byte[0];
        }

        [Fact]
        public void RefreshDeviceListsTheDevice()
        {
            form.RefreshDevice();
            // Built as Hid.GetHidDeviceList formats it: vendor 0x0ACD, product 0x2030, version
            // 0x0200 from ReleaseNumberBcd, then the serial "0001".
            Assert.Equal("0acd-2030-0200-0001", Control<ComboBox>("cbo_hidlist").Text);
        }

        [Fact]
        public void OpenDevSendsTheBootloaderSwitch()
        {
            Call("button_OpenDev_Click", null, EventArgs.Empty);
            byte[] command = { 0x02, 0x5A, 0x5A, 0xA5, 0xA5, 0x03, 0x01 };
            // The device appends only payloads, so the file holds this seven-byte command three
            // times, followed by the five-byte tail.
            byte[] expected = command.Concat(command).Concat(command).Concat(new byte[] { 0x02, 0x55, 0x03, 0x54, 0x06 }).ToArray();
            Assert.Equal(expected, Received());
            Assert.Equal("Please select file", form.textBox_FormInfo.Text);
        }

        [Fact]
        public void OpenDevWithNoDeviceShowsTheError()
        {
            // A null path leaves the device list empty: one message box is expected and no device
            // name is shown.
            StandInDevice.Install(null);
            Assert.Equal(1, ClickClosingMessageBoxes("button_OpenDev_Click"));
            Assert.Equal("", Control<ComboBox>("cbo_hidlist").Text);
        }

        [Fact]
        public void ChosenFileIsShownAndSetsLibraryMode()
        {
            // Only the file name differs between the two choices: prt_lcd.bin must check library
            // mode and main.bin must clear it.
            string path = Path.Combine(Path.GetTempPath(), "prt_lcd.bin");
            ChooseFile(path);
            Assert.Equal(path, form.textBox_path.Text);
            Assert.Equal("file is open", form.textBox_FormInfo.Text);
            Assert.True(Control<CheckBox>("checkBox_libmode").Checked);
            ChooseFile(Path.Combine(Path.GetTempPath(), "main.bin"));
            Assert.False(Control<CheckBox>("checkBox_libmode").Checked);
        }

        [Fact]
        public void StartSendsHeaderAndFile()
        {
            byte[] firmware = new byte[150];
            // A fixed seed gives the same 150 bytes on every run.
            new Random(1).NextBytes(firmware);
            string path = Path.GetTempFileName();
            File.WriteAllBytes(path, firmware);
            ChooseFile(path);
            // A report with a wrong checksum before the header's answer is skipped, not the end of reading.
            device.BadReports = 1;
            form.button_download_Click(null, EventArgs.Empty);
            // The limit makes a download that never finishes fail the test rather than hang it.
            Assert.True(form.WorkThread.Join(10000));
            File.Delete(path);

            // The header carries the XOR of all firmware bytes as a decimal number: a sum of 0x2A
            // would be written as "Checksum:42".
            byte sum = firmware.Aggregate((byte)0, (s, b) => (byte)(s ^ b));
            byte[] header = Encoding.ASCII.GetBytes("Checksum:" + sum + "\r\nContent-Length:150\r\n\r\n");
            Assert.Equal(header.Concat(firmware).ToArray(), Received());
            Assert.Equal(100, form.progressBar_form.Value);
            Assert.EndsWith("ms", form.textBox_FormInfo.Text);
            Assert.Equal("Start", form.GetButton());
        }

        [Fact]
        public void StartWithoutFileAsksForOne()
        {
            form.button_download_Click(null, EventArgs.Empty);
            // Here the thread needs no time limit: with no file, the download is expected to end
            // at once.
            form.WorkThread.Join();
            Assert.Equal("pls open the file", form.textBox_FormInfo.Text);
            // A path typed into the box that names no file gets the same answer.
            ChooseFile(Path.Combine(Path.GetTempPath(), "missing.bin"));
            form.button_download_Click(null, EventArgs.Empty);
            form.WorkThread.Join();
            Assert.Equal("pls open the file", form.textBox_FormInfo.Text);
        }

        [Fact]
        public void StartWithNonNumericDelayDoesNotStart()
        {
            ChooseFile(Path.Combine(Path.GetTempPath(), "main.bin"));
            // A delay that does not parse means no download starts, so WorkThread must still be
            // null.
            Control<TextBox>("textBox_delay").Text = "5abc";
            form.button_download_Click(null, EventArgs.Empty);
            Assert.Null(form.WorkThread);
            Assert.Equal("Delay error!", form.textBox_FormInfo.Text);
            Assert.Equal("Start", form.GetButton());
        }

        [Fact]
        public void SecondClickStopsTheDownload()
        {
            string path = Path.GetTempFileName();
            // After the 0x01, length and checksum bytes, one 64-byte packet has room for at most
            // 61 data bytes, so these 610 bytes take at least ten packets. The long delay keeps
            // the download running long enough for the second click.
            File.WriteAllBytes(path, new byte[61 * 10]);
            ChooseFile(path);
            Control<TextBox>("textBox_delay").Text = "1000";
            form.button_download_Click(null, EventArgs.Empty);
            // Waits until at least one full packet's worth of data has reached the file.
            while (Received().Length < 61)
            {
                Thread.Sleep(50);
            }
            Assert.Equal("Stop", form.GetButton());
            form.button_download_Click(null, EventArgs.Empty);
            File.Delete(path);
            Assert.Equal("Start", form.GetButton());
            Assert.False(form.WorkThread.IsAlive);
            // Getting less than the whole file shows that the second click stopped the download
            // partway.
            Assert.True(Received().Length < 61 * 10);
        }
    }
}
