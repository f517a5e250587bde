using System.Windows.Forms;
using HidSharp;


namespace WindowsFormsApplication1
{
    // 用于说明 StateObject 类型的异步状态对象。
    public class StateObject
    {
        // HID 数据流。
        public HidStream hidstream = null;
        // 用于缓冲读取的远程数据的大小。
        public const int BUFFSIZE = 512;
        // 用于接收远程数据的临时缓冲区。
        public byte[] buffer = new byte[BUFFSIZE];
    }
}
