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

        public Form1Tests()
        {
            File.Delete(devicePath);
            StandInDevice.Install(devicePath);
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
            return typeof(Form1).GetMethod(method, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic).Invoke(form, args);
        }

        private T Control<T>(string field)
        {
            return (T)typeof(Form1).GetField(field, BindingFlags.Instance | BindingFlags.NonPublic).GetValue(form);
        }

        private void ChooseFile(string path)
        {
            OpenFileDialog dialog = new OpenFileDialog();
            dialog.FileName = path;
            Call("SelectFileDialogOK", dialog, new CancelEventArgs());
        }

        private byte[] Received()
        {
            return File.Exists(devicePath) ? File.ReadAllBytes(devicePath) : new byte[0];
        }

        [Fact]
        public void RefreshDeviceListsTheDevice()
        {
            form.RefreshDevice();
            Assert.Equal("0acd-2030-0200-0001", Control<ComboBox>("cbo_hidlist").Text);
        }

        [Fact]
        public void OpenDevSendsTheBootloaderSwitch()
        {
            Call("button_OpenDev_Click", null, EventArgs.Empty);
            byte[] command = { 0x02, 0x5A, 0x5A, 0xA5, 0xA5, 0x03, 0x01 };
            byte[] expected = command.Concat(command).Concat(command).Concat(new byte[] { 0x02, 0x55, 0x03, 0x54, 0x06 }).ToArray();
            Assert.Equal(expected, Received());
            Assert.Equal("Please select file", form.textBox_FormInfo.Text);
        }

        [Fact]
        public void ChosenFileIsShownAndSetsLibraryMode()
        {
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
            new Random(1).NextBytes(firmware);
            string path = Path.GetTempFileName();
            File.WriteAllBytes(path, firmware);
            ChooseFile(path);
            form.button_download_Click(null, EventArgs.Empty);
            form.WorkThread.Join();
            File.Delete(path);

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
            form.WorkThread.Join();
            Assert.Equal("pls open the file", form.textBox_FormInfo.Text);
        }

        [Fact]
        public void SecondClickStopsTheDownload()
        {
            string path = Path.GetTempFileName();
            File.WriteAllBytes(path, new byte[61 * 10]);
            ChooseFile(path);
            Control<TextBox>("textBox_delay").Text = "1000";
            form.button_download_Click(null, EventArgs.Empty);
            while (Received().Length < 61)
            {
                Thread.Sleep(50);
            }
            Assert.Equal("Stop", form.GetButton());
            form.button_download_Click(null, EventArgs.Empty);
            File.Delete(path);
            Assert.Equal("Start", form.GetButton());
            Assert.False(form.WorkThread.IsAlive);
            Assert.True(Received().Length < 61 * 10);
        }
    }
}
