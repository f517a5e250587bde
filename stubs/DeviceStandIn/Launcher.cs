// Stand-in for the USB HID target device, not part of the program: puts the stand-in device, writing
// to the file args[0] names, into HidSharp's device list, then runs the program in this process.
using System;

namespace DeviceStandIn
{
    static class Launcher
    {
        [STAThread]
        static void Main(string[] args)
        {
            StandInDevice.Install(args[0]);
            typeof(WindowsFormsApplication1.Form1).Assembly.EntryPoint.Invoke(null, null);
        }
    }
}
