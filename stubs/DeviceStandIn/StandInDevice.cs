// Stand-in for the USB HID target device, not part of the program: this machine has no USB or HID
// device, so this one is put into HidSharp's device list and writes what it receives to a file.
using System.Reflection;
using HidSharp;

namespace DeviceStandIn
{
    public class StandInDevice : HidDevice
    {
        public readonly string FilePath;
        // How many of the next answers go out after a report with a wrong checksum, as line noise would.
        public int BadReports = 0;

        public StandInDevice(string filePath)
        {
            FilePath = filePath;
        }

        public override int VendorID { get { return 0x0ACD; } }
        public override int ProductID { get { return 0x2030; } }
        public override int ReleaseNumberBcd { get { return 0x0200; } }
        public override string DevicePath { get { return FilePath; } }

        public override string GetFileSystemName() { return FilePath; }
        public override string GetSerialNumber(GetStringFlags flags) { return "0001"; }
        public override int GetMaxInputReportLength() { return 64; }
        public override int GetMaxOutputReportLength() { return 64; }
        public override int GetMaxFeatureReportLength() { return 0; }

        protected override DeviceStream OpenDeviceDirectly(OpenConfiguration openConfig)
        {
            return new StandInStream(this);
        }

        // DeviceList.Local has only a private setter: this is the one place that reaches into HidSharp.
        // A null path leaves the list empty, as with no device plugged in.
        public static StandInDevice Install(string filePath)
        {
            StandInDevice device = new StandInDevice(filePath);
            FilteredDeviceList list = new FilteredDeviceList();
            if (filePath != null)
            {
                list.Add(device);
            }
            typeof(DeviceList).GetProperty("Local", BindingFlags.Public | BindingFlags.Static).SetValue(null, list, null);
            return device;
        }
    }
}
