using System;
using System.Collections.Generic;
using System.Linq;
using HidSharp;

namespace WindowsFormsApplication1
{
    // HID device access for Form1, on HidSharp.
    public class Hid
    {
        public bool deviceConnected = false;
        private HidStream hidStream = null;

        // Adds one "vid-pid-version-serial" entry per HID device present, in the form flushDev builds.
        public void GetHidDeviceList(ref List<string> deviceList)
        {
            foreach (HidDevice d in DeviceList.Local.GetHidDevices())
            {
                deviceList.Add(((UInt16)d.VendorID).ToString("x04") + "-" + ((UInt16)d.ProductID).ToString("x04") + "-" + ((UInt16)d.ProductVersion).ToString("x04") + "-" + Convert.ToString(d.SerialNumber));
            }
        }

        // Opens the device a list entry names, parsed as WorkThrdDo parses it.
        public void OpenDevice(string deviceName, bool exclusive)
        {
            if (hidStream != null)
            {
                hidStream.Close();
            }
            string[] input = deviceName.Split('-');
            HidDevice device = DeviceList.Local.GetHidDevices(Convert.ToInt16(input[0], 16), Convert.ToInt16(input[1], 16), Convert.ToInt16(input[2], 16)).FirstOrDefault(d => d.MaxInputReportLength == 64);
            OpenConfiguration config = new OpenConfiguration();
            config.SetOption(OpenOption.Exclusive, exclusive);
            deviceConnected = device != null && device.TryOpen(config, out hidStream);
        }

        // Sends len bytes as one 64-byte packet: 0x01, len, the data, and the XOR of bytes 0..62 in byte 63.
        public void ControlTransfer(byte[] buff, int len)
        {
            byte[] packet = new byte[64];
            packet[0] = 0x01;
            packet[1] = (byte)len;
            Array.Copy(buff, 0, packet, 2, len);
            packet[63] = Form1.CalcSum(packet, 63);
            hidStream.Write(packet, 0, 64);
        }
    }
}
